/*
 * Creates a booking on an opportunity's calendar for the user making the request, and returns it
 * as a DTO. The incoming Agenda DTO is cast to its reservation subtype and copied into a new
 * domain AgendaReserva that gets a fresh GUID id. The opportunity is looked up and its
 * last-activity date is stamped before the booking is inserted, so an unknown opportunity id stops
 * the call before anything is written. After the insert, an internal activity of type Creado is
 * logged that points at both the opportunity and the new booking.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Dalrazo.CasosDeUso.Excepciones;
using Agenda = Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos.Agenda;
using AgendaReservaDto = Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos.AgendaReserva;

namespace Dalrazo.Crm.Api.CasosDeUso.Oportunidades
{
    public class OportunidadesAgendasCrea : IOportunidadesAgendasCrea
    {
        private readonly IRepositorioAgendas _repositorio;
        private readonly IRepositorioOportunidades _repositorioOportunidades;
        private readonly IUsuarioDePeticion _usuarioDePeticion;
        private readonly IRepositorioActividades _repositorioActividades;
        private readonly IMapper _mapper;

        public OportunidadesAgendasCrea(IRepositorioAgendas p_repositorio,
                                        IUsuarioDePeticion p_usuarioDePeticion,
                                        IMapper p_mapper,
                                        IRepositorioActividades p_repositorioActividades,
                                        IRepositorioOportunidades p_repositorioOportunidades)
        {
            _repositorio = p_repositorio;
            _usuarioDePeticion = p_usuarioDePeticion;
            _mapper = p_mapper;
            _repositorioActividades = p_repositorioActividades;
            _repositorioOportunidades = p_repositorioOportunidades;
        }

        public async Task<Agenda> EjecutaAsync(string id, Agenda agenda, CancellationToken cancellationToken = default)
        {
            // An explicit reference cast, so it throws InvalidCastException when the incoming
            // object is not an AgendaReservaDto (or derived from it).
            AgendaReservaDto dtoAgenda = (AgendaReservaDto)agenda;

            // OportunidadId comes from the id argument, not from the DTO, so the booking is always
            // attached to the opportunity named in the call.
            AgendaReserva agendaReserva = new AgendaReserva
            {
                Id = Guid.NewGuid().ToString(),
                Inicio = dtoAgenda.Inicio,
                Fin = dtoAgenda.Fin,
                Asunto = dtoAgenda.Asunto,
                Descripcion = dtoAgenda.Descripcion,
                CuentaId = dtoAgenda.CuentaId,
                OportunidadId = id,
            };

            #region Actualizo ultima actividad oportunidad

            Oportunidad o = await _repositorioOportunidades.FindAsync(id, cancellationToken);
            if (o == null)
            {
                throw new NoExisteException("La oportunidad no existe.");
            }
            // Only the date part of the server's local time is kept, so several bookings on the
            // same day leave the value unchanged.
            o.UltimaActividad = DateOnly.FromDateTime(DateTime.Now);
            await _repositorioOportunidades.UpdateAsync(o, cancellationToken);
            #endregion

            // The owner is set before the insert and before mapping, so both the stored row and
            // the returned DTO carry the requesting user's id.
            agendaReserva.PerteneceAId = (await _usuarioDePeticion.DameUsuario()).Id;
            await _repositorio.InsertAsync(agendaReserva, cancellationToken);
            // The result is mapped before the activity is logged, so what is returned depends only
            // on the booking.
            Agenda resultado = _mapper.Map<Agenda>(agendaReserva);

            #region Actividad de creación de agenda
            ActividadInterna nuevaActividad = new ActividadInterna
            {
                Id = Guid.NewGuid().ToString(),
                Fecha = DateTime.Now,
                PerteneceAId = agendaReserva.PerteneceAId,
                OportunidadId = id,
                AgendaId = agendaReserva.Id,
                Cambio = TipoCambio.Creado,
                Tipo = Entidad.TipoEntidad.ActividadAgenda
            };
            // The activity reuses the booking's id and owner, which ties the log entry to this
            // specific booking.
            await _repositorioActividades.InsertAsync(nuevaActividad, cancellationToken);
            #endregion

            return resultado;
        }
    }
}
