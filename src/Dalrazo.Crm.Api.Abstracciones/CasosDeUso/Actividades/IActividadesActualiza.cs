/*
 * Contract to update the activity with this id from a DTO and return the resulting DTO.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Actividades;

public interface IActividadesActualiza
{
    Task<Actividad> EjecutaAsync(string id, Actividad actividad, CancellationToken cancellationToken = default);
}
