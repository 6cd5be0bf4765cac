/*
 * Deletes a user by passing the id and cancellation token straight to the repository, with no
 * lookup, check or mapping in between.
 */
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Usuarios;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;

namespace Dalrazo.Crm.Api.CasosDeUso.Usuarios
{
    internal class UsuarioBorra : IUsuarioBorra
    {
        private readonly IRepositorioUsuarios _repositorio;
        public UsuarioBorra(IRepositorioUsuarios repositorio)
        {
            _repositorio = repositorio;
        }
        public async Task EjecutaAsync(string id, CancellationToken cancellationToken = default)
        {
            // The repository decides what happens for an unknown id.
            await _repositorio.DeleteAsync(id, cancellationToken);
        }
    }
}
