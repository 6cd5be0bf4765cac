/*
 * Contract to delete a notification by id; the task has no result.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Notificaciones;

public interface INotificacionesBorra
{
    Task EjecutaAsync(string id, CancellationToken cancellationToken = default);
}
