/*
 * Removes one attendee from a reservation agenda. The agenda is loaded with its Contactos, the
 * matching contact is taken out of that collection, and the agenda is saved back through the
 * repository. A missing agenda, a missing attendee link, or a key the repository can't find each
 * surfaces as NoExisteException.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Agendas;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.CasosDeUso.Excepciones;

namespace Dalrazo.Crm.Api.CasosDeUso.Agendas
{
    internal class AgendasAsistentesBorra : IAgendasAsistentesBorra
    {
        #region Miembros privados
        private readonly IRepositorioAgendas _repositorio;
        #endregion Miembros privados

        #region Constructores
        public AgendasAsistentesBorra(IRepositorioAgendas repositorio)
        {
            _repositorio = repositorio;
        }
        #endregion Constructores

        #region Métodos públicos
        /// <inheritdoc/>
        public async Task EjecutaAsync(
            string id,
            string asistenteId,
            CancellationToken cancellationToken = default)
        {
            try
            {
                // OfType limits the lookup to AgendaReserva rows, so an agenda of another subtype
                // with this id is reported as not existing. Include loads Contactos so the removal
                // below works on the loaded collection.
                var agenda = await _repositorio.Agenda
                .OfType<AgendaReserva>()
                .Include(agenda => agenda.Contactos)
                .Where(agenda => agenda.Id == id)
                .FirstOrDefaultAsync(cancellationToken);

                if (agenda == null)
                {
                    throw new NoExisteException($"La agenda '{id}' no existe.");
                }

                // If Contactos is null, the conditional access yields null, and the request is
                // reported as a missing relation.
                var relacionEntre = agenda.Contactos?.FirstOrDefault(a => a.Id == asistenteId);
                if(relacionEntre == null)
                {
                    throw new NoExisteException($"La relación entre la agenda '{id}' y el asistente '{asistenteId}' no existe.");
                }
                // The change is made only on the loaded collection and reaches storage through the
                // UpdateAsync call that follows.
                agenda.Contactos.Remove(relacionEntre);

                await _repositorio.UpdateAsync(agenda, cancellationToken);
            }
            catch (KeyNotFoundException)
            {
                // A KeyNotFoundException from the repository is turned into the same not-found
                // error used for a missing agenda.
                throw new NoExisteException($"La agenda '{id}' no existe.");
            }
        }
        #endregion Métodos públicos
    }
}
