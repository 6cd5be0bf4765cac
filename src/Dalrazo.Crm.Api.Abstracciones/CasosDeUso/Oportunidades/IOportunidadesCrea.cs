/*
 * Contract that creates an opportunity from a DTO and returns it.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;

public interface IOportunidadesCrea
{
    Task<Oportunidad> EjecutaAsync(Oportunidad oportunidad, CancellationToken cancellationToken = default);
}
