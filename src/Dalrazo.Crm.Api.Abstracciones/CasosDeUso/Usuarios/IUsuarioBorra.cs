/*
 * Contract to delete a user by id, returning no value.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Usuarios;

public interface IUsuarioBorra
{
    Task EjecutaAsync(string id, CancellationToken cancellationToken = default);
}
