/*
 * Notification repository over the abstract base, plus an IQueryable of notifications for queries.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

namespace Dalrazo.Crm.Api.Abstracciones.Repositorios;

public interface IRepositorioNotificaciones : IRepositorio<Notificacion>
{
    IQueryable<Notificacion> Notificaciones { get; }
}
