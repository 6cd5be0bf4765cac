/*
 * Contract that creates a user from a DTO and returns it.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Usuarios;

public interface IUsuarioCrea
{
    Task<Usuario> EjecutaAsync(Usuario usuario, CancellationToken cancellationToken = default);
}
