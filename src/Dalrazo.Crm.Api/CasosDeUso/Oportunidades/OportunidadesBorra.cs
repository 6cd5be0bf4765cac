/*
 * Removes an opportunity, either by deleting it outright or by marking it as dropped ("baja") when
 * it already has history. The opportunity is loaded together with its contacts, bookings and
 * activities. If it has any contact, any booking, or any tentative, WhatsApp or email activity, it
 * is given a drop date and moved to a fixed stage. A stage-change activity and an internal drop
 * activity are then logged. Otherwise its row is deleted by id. A missing opportunity throws
 * NoExisteException, and one that is already dropped throws a plain Exception.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Dalrazo.CasosDeUso.Excepciones;

namespace Dalrazo.Crm.Api.CasosDeUso.Oportunidades
{
    internal class OportunidadesBorra : IOportunidadesBorra
    {
        private readonly IRepositorioOportunidades _repositorioOportunidades;
        private readonly IRepositorioActividades _repositorioActividades;
        private readonly IUsuarioDePeticion _usuarioDePeticion;
        public OportunidadesBorra(IRepositorioOportunidades p_repositorioOportunidades,
                                  IRepositorioActividades p_repositorioActividades,
                                  IUsuarioDePeticion usuarioDePeticion)
        {
            _repositorioOportunidades = p_repositorioOportunidades;
            _repositorioActividades = p_repositorioActividades;
            _usuarioDePeticion = usuarioDePeticion;
        }

        public async Task EjecutaAsync(string id, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The Includes load the three collections so that the Any checks below see the related
            // rows.
            Oportunidad oportunidadAct = await _repositorioOportunidades.Oportunidades
                                                                        .Where(o => o.Id == id)
                                                                        .Include(o => o.Contactos)
                                                                        .Include(o => o.Agenda)
                                                                        .Include(o => o.Actividades)
                                                                        .FirstOrDefaultAsync(cancellationToken);
            if (oportunidadAct == null)
            {
                throw new NoExisteException("La oportunidad no existe.");
            }
            // Any opportunity for which EsBaja returns true is refused, so dropping cannot be
            // repeated.
            if (oportunidadAct.EsBaja())
            {
                throw new Exception("La oportunidad no se puede borrar porque está dada de baja.");
            }

            await _usuarioDePeticion.DameUsuario();

            // The checks run in order: contacts, then bookings, then activities. For example, an
            // opportunity with no contacts or bookings and one email activity is dropped. One
            // whose only activity is of another type falls through to the hard delete.
            if (oportunidadAct.Contactos.Any())
            {
                await DarBajaOportunidad(oportunidadAct, await _usuarioDePeticion.DameUsuario(), cancellationToken);
                await GeneraActividad(oportunidadAct.Id, await _usuarioDePeticion.DameUsuario(), cancellationToken);
            }
            else if (oportunidadAct.Agenda.Any())
            {
                await DarBajaOportunidad(oportunidadAct, await _usuarioDePeticion.DameUsuario(), cancellationToken);
                await GeneraActividad(oportunidadAct.Id, await _usuarioDePeticion.DameUsuario(), cancellationToken);
            }
            else if (oportunidadAct.Actividades.Any())
            {
                if (oportunidadAct.Actividades.Any(a => a.Tipo == Entidad.TipoEntidad.ActividadTentativa || a.Tipo == Entidad.TipoEntidad.ActividadWhatsApp || a.Tipo == Entidad.TipoEntidad.Email))
                {
                    await DarBajaOportunidad(oportunidadAct, await _usuarioDePeticion.DameUsuario(), cancellationToken);
                    await GeneraActividad(oportunidadAct.Id, await _usuarioDePeticion.DameUsuario(), cancellationToken);
                }
                else
                {
                    // The opportunity has activities, but none of the three listed types, so it is
                    // deleted rather than kept as dropped.
                    await _repositorioOportunidades.DeleteAsync(id, cancellationToken);
                }
            }
            else
            {
                await _repositorioOportunidades.DeleteAsync(id, cancellationToken);
            }
        }

        /// <summary>
        /// Soft-deletes the opportunity. It sets the drop timestamp, refreshes the last-activity
        /// date, moves the opportunity to a fixed stage id, saves it, and then logs the stage
        /// change with the old and new stage ids.
        /// </summary>
        private async Task DarBajaOportunidad(Oportunidad p_oportunidadAct, Usuario p_usuarioPeticion, CancellationToken cancellationToken)
        {
            p_oportunidadAct.FechaBaja = DateTime.Now;
            p_oportunidadAct.UltimaActividad = DateOnly.FromDateTime(DateTime.Now);
            // The current stage is read before it is overwritten below, so the logged activity can
            // record where the opportunity came from.
            string v_etapaAnteriorId = p_oportunidadAct.EtapaId;
            string v_etapaNuevaId = "BF053C26-4F44-1EA2-3373-86890287C83C";
            p_oportunidadAct.EtapaId = v_etapaNuevaId;
            await _repositorioOportunidades.UpdateAsync(p_oportunidadAct, cancellationToken);


            ActividadCambioEtapa nuevaActividad = new ActividadCambioEtapa()
            {
                Id = Guid.NewGuid().ToString(),
                Fecha = DateTime.Now,
                PerteneceAId = p_usuarioPeticion.Id,
                OportunidadId = p_oportunidadAct.Id,
                EtapaAnteriorId = v_etapaAnteriorId,
                EtapaNuevaId = v_etapaNuevaId,
                Tipo = Entidad.TipoEntidad.ActividadCambioEtapa
            };
            await _repositorioActividades.InsertAsync(nuevaActividad, cancellationToken);
        }

        /// <summary>
        /// Logs an internal activity of type Baja for the opportunity. Its description is built
        /// from the requesting user's first and last names.
        /// </summary>
        private async Task GeneraActividad(string p_id, Usuario p_usuarioPeticion, CancellationToken cancellationToken)
        {
            #region Genero Actividad
            ActividadInterna nuevaActividad = new ActividadInterna
            {
                Id = Guid.NewGuid().ToString(),
                Fecha = DateTime.Now,
                PerteneceAId = p_usuarioPeticion.Id,
                OportunidadId = p_id,
                Cambio = TipoCambio.Baja,
                Tipo = Entidad.TipoEntidad.ActividadInterna,
                Descripcion = p_usuarioPeticion.Nombre + " " + p_usuarioPeticion.Apellido + " ha dado de baja la oportunidad."
            };
            await _repositorioActividades.InsertAsync(nuevaActividad, cancellationToken);
            #endregion Genero Actividad
        }

    }
}
