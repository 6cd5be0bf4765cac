/*
 * Contract removing attendee asistenteId from agenda entry id; completes with no result.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Agendas;

public interface IAgendasAsistentesBorra
{
    Task EjecutaAsync(string id, string asistenteId, CancellationToken cancellationToken = default);
}
