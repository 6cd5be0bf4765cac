/*
 * Contract returning one contact DTO by id, with OData query options passed in.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Contactos;

public interface IContactosDameFicha
{
    Task<Contacto> EjecutaAsync(string id, ODataQueryOptions<Contacto> query, CancellationToken cancellationToken = default);
}
