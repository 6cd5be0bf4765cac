/*
 * Updates an existing agenda entry from an incoming DTO. The stored domain agenda is looked up by
 * id, fields are copied onto it according to the DTO's runtime type, the repository persists it,
 * and the persisted entity is mapped back to the DTO. Only the reservation subtype is handled; any
 * other DTO type is rejected.
 */
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Agendas;
using Dominio = Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Dalrazo.CasosDeUso.Excepciones;

namespace Dalrazo.Crm.Api.CasosDeUso.Agendas
{
    /// <inheritdoc/>
    public class AgendasActualiza : IAgendasActualiza
    {
        #region Miembros privados
        private readonly IRepositorioAgendas _repositorioAgenda;
        private readonly IUsuarioDePeticion _usuarioDePeticion;
        private readonly IMapper _mapper;
        #endregion Miembros privados

        #region Constructores
        /// <summary>
        /// Constructor del caso de uso.
        /// </summary>
        /// <param name="p_repositorio">Repositorio de agendas.</param>
        /// <param name="p_usuarioDePeticion">Usuario de la petición.</param>
        /// <param name="p_mapper">Mapper.</param>
        public AgendasActualiza(IRepositorioAgendas p_repositorio, IUsuarioDePeticion p_usuarioDePeticion, IMapper p_mapper)
        {
            _repositorioAgenda = p_repositorio;
            _usuarioDePeticion = p_usuarioDePeticion;
            _mapper = p_mapper;
        }
        #endregion Constructores

        #region Métodos públicos
        /// <inheritdoc/>
        public async Task<Agenda> EjecutaAsync(string id, Agenda agenda, CancellationToken cancellationToken = default)
        {
            Dominio.Agenda v_agendaActualizada;
            // A missing id ends the use case with NoExisteException before the type check, so an
            // unsupported DTO sent for an unknown id is reported as a missing agenda.
            var v_agenda = await _repositorioAgenda.FindAsync(id, cancellationToken);
            if (v_agenda == null)
                throw new NoExisteException($"La agenda '{id}' no existe. ");
            // Dispatch is on the incoming DTO's type, not on the stored entity's type, so a
            // reservation DTO is applied to whatever agenda the id finds.
            switch (agenda)
            {
                case AgendaReserva reserva:
                    // Only these six fields are overwritten; every other property of the stored
                    // agenda keeps its current value.
                    v_agenda.Inicio = reserva.Inicio;
                    v_agenda.Fin = reserva.Fin;
                    v_agenda.OportunidadId = reserva.OportunidadId;
                    v_agenda.Asunto = reserva.Asunto;
                    v_agenda.Descripcion = reserva.Descripcion;
                    v_agenda.CuentaId= reserva.CuentaId;
                    v_agendaActualizada = await _repositorioAgenda.UpdateAsync(v_agenda, cancellationToken);
                    break;
                default:
                    // Unsupported DTO subtypes raise the same exception type as a missing agenda,
                    // so callers can tell the two apart only by the message.
                    throw new NoExisteException("Tipo de actividad no soportado");
            }
            return _mapper.Map<Agenda>(v_agendaActualizada);
        }
        #endregion Métodos públicos
    }
}
