/*
 * Contract that creates an activity from a DTO and returns the stored DTO.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Actividades;

public interface IActividadesCrea
{
    Task<Actividad> EjecutaAsync(Actividad actividad, CancellationToken cancellationToken = default);
}
