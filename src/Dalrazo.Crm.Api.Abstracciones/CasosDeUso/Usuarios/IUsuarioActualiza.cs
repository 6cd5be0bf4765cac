/*
 * Contract to update the user with this id and return the resulting DTO.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Usuarios;

public interface IUsuarioActualiza
{
    Task<Usuario> EjecutaAsync(string id, Usuario usuario, CancellationToken cancellationToken = default);
}
