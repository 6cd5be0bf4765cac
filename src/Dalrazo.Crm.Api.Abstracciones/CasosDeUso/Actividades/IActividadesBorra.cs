/*
 * Contract to delete an activity by id; the task carries no result.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Actividades;

public interface IActividadesBorra
{
    Task EjecutaAsync(string id, CancellationToken cancellationToken = default);
}
