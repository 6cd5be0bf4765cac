/*
 * Contract returning one notification DTO by id, with OData query options passed in for the
 * implementation.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Notificaciones;

public interface INotificacionesDameFicha
{
    Task<Notificacion> EjecutaAsync(string id, ODataQueryOptions<Notificacion> query, CancellationToken cancellationToken = default);
}
