/*
 * Contract that creates a stage from a DTO and returns it.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Etapas;

public interface IEtapasCrea
{
    Task<Etapa> EjecutaAsync(Etapa etapa, CancellationToken cancellationToken = default);
}
