/*
 * Contract returning the activities of opportunity id as an IQueryable that OData query options
 * can still compose onto.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;

public interface IOportunidadesActividadesDameLista
{
    Task<IQueryable<Actividad>> EjecutaAsync(string id, ODataQueryOptions<Actividad> query, CancellationToken cancellationToken = default);
}
