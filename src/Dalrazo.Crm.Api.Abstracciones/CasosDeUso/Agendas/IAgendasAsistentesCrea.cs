/*
 * Contract adding an attendee to agenda entry id; the contact is given and returned as an id-only
 * Referencia.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Agendas;

public interface IAgendasAsistentesCrea
{
    Task<Referencia> EjecutaAsync(string id, Referencia contactoId, CancellationToken cancellationToken = default);
}
