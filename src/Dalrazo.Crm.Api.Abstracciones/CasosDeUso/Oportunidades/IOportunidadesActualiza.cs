/*
 * Contract to update the opportunity with this id from a DTO and return the result.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;

public interface IOportunidadesActualiza
{
    Task<Oportunidad> EjecutaAsync(string id, Oportunidad oportunidad, CancellationToken cancellationToken = default);
}
