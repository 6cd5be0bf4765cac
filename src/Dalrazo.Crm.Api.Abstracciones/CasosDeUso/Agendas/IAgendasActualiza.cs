/*
 * Contract to update the agenda entry with this id and return the resulting DTO.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Agendas;

public interface IAgendasActualiza
{
    Task<Agenda> EjecutaAsync(string id, Agenda agenda, CancellationToken cancellationToken = default);
}
