/*
 * Contract returning one activity DTO by id; the OData query options travel with the call for the
 * implementation to apply.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Actividades;

public interface IActividadesDameFicha
{
    Task<Actividad> EjecutaAsync(string id, ODataQueryOptions<Actividad> query, CancellationToken cancellationToken = default);
}
