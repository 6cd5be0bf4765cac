/*
 * Contract to update the setting with this id and return the resulting DTO.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Ajustes;

public interface IAjustesActualiza
{
    Task<Ajuste> EjecutaAsync(string id, Ajuste ajuste, CancellationToken cancellationToken = default);
}
