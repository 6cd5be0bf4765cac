/*
 * Contract returning the contacts of opportunity id as an IQueryable, so OData options can still
 * filter, order and page.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;

public interface IOportunidadesContactosDameLista
{
    Task<IQueryable<Contacto>> EjecutaAsync(string id, ODataQueryOptions<Contacto> query, CancellationToken cancellationToken = default);
}
