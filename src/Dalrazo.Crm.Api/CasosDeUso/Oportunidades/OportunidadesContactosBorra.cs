/*
 * Unlinks one contact from an opportunity and records the change. The contact is first looked up
 * through that opportunity's own Contactos, so the call fails with NoExisteException unless the
 * two are actually linked. An internal Eliminado activity naming the contact is inserted. Then the
 * opportunity is reloaded with its contacts, the contact is removed from the collection, and the
 * last-activity date is updated in the same save.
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
    internal class OportunidadesContactosBorra : IOportunidadesContactosBorra
    {
        private readonly IRepositorioOportunidades _repositorioOportunidades;
        private readonly IUsuarioDePeticion _usuarioDePeticion;
        private readonly IRepositorioActividades _repositorioActividades;

        public OportunidadesContactosBorra(IRepositorioOportunidades p_repositorioOportunidades,
                                           IUsuarioDePeticion p_usuarioDePeticion,
                                           IRepositorioActividades p_repositorioActividades)
        {

            _repositorioOportunidades = p_repositorioOportunidades;
            _usuarioDePeticion = p_usuarioDePeticion;
            _repositorioActividades = p_repositorioActividades;
        }

        /// <summary>
        /// Borra un contacto del listado de una oportunidad
        /// </summary>
        /// <param name="id">Identificador de la  oportunidad</param>
        /// <param name="contactoId">Identificador del contacto</param>
        /// <returns>Nada</returns>
        public async Task EjecutaAsync(string id, string contactoId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Both filters apply, so a contact that exists but belongs only to other opportunities
            // is also treated as missing.
            Contacto relacion = await _repositorioOportunidades.Oportunidades
                                                       .Where(o => o.Id == id)
                                                       .SelectMany(o => o.Contactos)
                                                       .Where(c => c.Id == contactoId)
                                                       .FirstOrDefaultAsync(cancellationToken);
            if (relacion == null)
            {
                throw new NoExisteException("La relación entre la oportunidad y el contacto no existe.");
            }
            // The requesting user is fetched only after the link is confirmed, so a failed lookup
            // never touches the user service.
            Usuario v_usuarioPeticion = await _usuarioDePeticion.DameUsuario();
            ActividadInterna nuevaActividad = new ActividadInterna
            {
                Id = Guid.NewGuid().ToString(),
                Fecha = DateTime.Now,
                PerteneceAId = v_usuarioPeticion.Id,
                OportunidadId = id,
                Cambio = TipoCambio.Eliminado,
                Tipo = Entidad.TipoEntidad.ActividadInterna,
                Descripcion = $"El contacto {relacion.Nombre} {relacion.Apellido} ha sido eliminado de la oportunidad."
            };
            // The activity is written before the contact is unlinked, and it uses the name read
            // above.
            await _repositorioActividades.InsertAsync(nuevaActividad, cancellationToken);

            // The opportunity is loaded again with Contactos included, so the collection holds the
            // linked contacts and Remove can find the contact to unlink.
            Oportunidad o = _repositorioOportunidades.Oportunidades.Include(o => o.Contactos)
                                                                   .FirstOrDefault(o => o.Id == id);
            // Removing the contact from the collection changes only this opportunity's list. The
            // last-activity date is then set to today's local date.
            o.Contactos.Remove(relacion);
            o.UltimaActividad = DateOnly.FromDateTime(DateTime.Now);
            await _repositorioOportunidades.UpdateAsync(o, cancellationToken);
        }
    }
}
