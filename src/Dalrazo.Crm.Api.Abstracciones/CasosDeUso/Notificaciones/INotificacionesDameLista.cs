/*
 * Contract returning notification DTOs as an IQueryable, letting OData options filter, order and
 * page them afterwards.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Notificaciones;

public interface INotificacionesDameLista
{
    Task<IQueryable<Notificacion>> EjecutaAsync(ODataQueryOptions<Notificacion> query, CancellationToken cancellationToken = default);
}
