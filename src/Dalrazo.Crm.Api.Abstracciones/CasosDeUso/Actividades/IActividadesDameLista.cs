/*
 * Contract returning activity DTOs as an IQueryable, so OData filtering, ordering and paging can
 * still compose onto it.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Actividades;

public interface IActividadesDameLista
{
    Task<IQueryable<Actividad>> EjecutaAsync(ODataQueryOptions<Actividad> query, CancellationToken cancellationToken = default);
}
