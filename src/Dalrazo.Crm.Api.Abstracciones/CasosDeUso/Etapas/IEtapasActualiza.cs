/*
 * Contract to update the stage with this id and return the resulting DTO.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Etapas;

public interface IEtapasActualiza
{
    Task<Etapa> EjecutaAsync(string id, Etapa etapa, CancellationToken cancellationToken = default);
}
