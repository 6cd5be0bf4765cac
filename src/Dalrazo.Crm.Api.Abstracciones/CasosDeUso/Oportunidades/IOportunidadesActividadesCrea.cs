/*
 * Contract that creates an activity under opportunity id from a DTO and returns it.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;

public interface IOportunidadesActividadesCrea
{
    Task<Actividad> EjecutaAsync(string id, Actividad actividad, CancellationToken cancellationToken = default);
}
