/*
 * Contract that creates an agenda entry from a DTO and returns it.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Agendas;

public interface IAgendasCrea
{
    Task<Agenda> EjecutaAsync(Agenda agenda, CancellationToken cancellationToken = default);
}
