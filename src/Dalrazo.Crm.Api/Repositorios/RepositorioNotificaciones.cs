/*
 * Repository for Notificacion. It inherits the generic key-based operations and exposes the
 * Notificacion set that the notification use cases filter and project.
 */
using System.Linq;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Contextos;

namespace Dalrazo.Crm.Api.Repositorios;

internal class RepositorioNotificaciones : Repositorio<Notificacion>, IRepositorioNotificaciones
{
    public RepositorioNotificaciones(ContextoCrm contexto)
        : base(contexto)
    {
    }

    public IQueryable<Notificacion> Notificaciones => Contexto.Set<Notificacion>();

}
