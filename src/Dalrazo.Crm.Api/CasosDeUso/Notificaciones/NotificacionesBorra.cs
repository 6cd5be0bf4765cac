/*
 * Deletes a notification by its string id. It passes the id straight to the repository's generic
 * DeleteAsync, with String as the key type.
 */
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Notificaciones;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;

namespace Dalrazo.Crm.Api.CasosDeUso.Notificaciones
{
    internal class NotificacionesBorra : INotificacionesBorra
    {
        private readonly IRepositorioNotificaciones _repositorio;

        public NotificacionesBorra(IRepositorioNotificaciones repositorio)
        {
            _repositorio = repositorio;
        }

        public async Task EjecutaAsync(string id, CancellationToken cancellationToken = default)
        {
            await _repositorio.DeleteAsync<String>(id, cancellationToken);
        }
    }
}
