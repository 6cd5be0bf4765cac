/*
 * Contract returning contact DTOs as an IQueryable, so OData options can still filter, order and
 * page them.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Contactos;

public interface IContactosDameLista
{
    Task<IQueryable<Contacto>> EjecutaAsync(ODataQueryOptions<Contacto> query, CancellationToken cancellationToken = default);
}
