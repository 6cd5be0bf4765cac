/*
 * Contract to delete a stage by id, returning no value.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Etapas;

public interface IEtapasBorra
{
    Task EjecutaAsync(string id, CancellationToken cancellationToken = default);
}
