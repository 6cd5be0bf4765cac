/*
 * Links an existing contact to an opportunity and records that change as an internal activity. The
 * contact is looked up first, then the opportunity is loaded with its contacts. A contact that is
 * already linked is rejected, so a link is never duplicated. After the opportunity is saved with
 * its last-activity date set to today, an ActividadInterna row with change type Añadir is
 * inserted. It names the requesting user, the opportunity and the contact.
 */
using AutoMapper;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using ActividadInterna = Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio.ActividadInterna;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;

using Microsoft.EntityFrameworkCore;

namespace Dalrazo.Crm.Api.CasosDeUso.Oportunidades
{
    internal class OportunidadesContactosCrea : IOportunidadesContactosCrea
    {
        private readonly IRepositorioOportunidades _repositorio;
        private readonly IRepositorioContactos _repositorioContactos;
        private readonly IRepositorioActividades _repositorioActividades;
        private readonly IUsuarioDePeticion _usuarioDePeticion;
        private readonly IMapper _mapper;

        public OportunidadesContactosCrea(IRepositorioOportunidades p_repositorio,IUsuarioDePeticion p_usuarioDePeticion,IMapper mapper, IRepositorioContactos p_repositorioContactos, IRepositorioActividades p_repositorioActividades)
        {
            _repositorio = p_repositorio;
            _usuarioDePeticion = p_usuarioDePeticion;
            _mapper = mapper;
            _repositorioContactos = p_repositorioContactos;
            _repositorioActividades = p_repositorioActividades;
        }

        public async Task<Referencia> EjecutaAsync(String Id, Referencia contactoId, CancellationToken cancellationToken = default)
        {
            // The contact is checked before the opportunity, so an unknown contact is reported as
            // a parameter error even when the opportunity id is also wrong.
            Abstracciones.Modelos.Dominio.Contacto? v_contacto = await _repositorioContactos.Contactos.Where(c=> c.Id == contactoId.Id).FirstOrDefaultAsync(cancellationToken);
            if (v_contacto == null)
            {
                throw new ParametrosIncorrectosException($"El contacto '{contactoId}' no existe.");
            }
            // Include loads the Contactos collection, so the duplicate check and the Add below
            // work on the opportunity's current links.
            Abstracciones.Modelos.Dominio.Oportunidad? v_oportunidad = await _repositorio.Oportunidades.Include(o => o.Contactos).Where(o => o.Id == Id).FirstOrDefaultAsync(cancellationToken);
            if (v_oportunidad == null)
            {
                throw new NoExisteException("La oportunidad no existe.");
            }
            if (v_oportunidad.Contactos.Any(c => c.Id == contactoId.Id))
            {
                throw new Exception("El contacto ya está relacionado con esta oportunidad.");
            }
            
            v_oportunidad.Contactos.Add(v_contacto);
            // UltimaActividad takes the local date only, while the activity's Fecha below keeps
            // the full local date and time.
            v_oportunidad.UltimaActividad = DateOnly.FromDateTime(DateTime.Now);
            // The link is saved before the activity record is written, so the two writes are
            // separate repository calls.
            await _repositorio.UpdateAsync(v_oportunidad, cancellationToken);
            // The result is mapped from the reference the caller passed in, not from the loaded
            // contact entity.
            var v_resultado = _mapper.Map<Referencia>(contactoId);

            // The user is taken from the current request and becomes PerteneceAId of the activity
            // record.
            Abstracciones.Modelos.Dominio.Usuario v_usuario = await _usuarioDePeticion.DameUsuario();
            var v_actividadInterna = new ActividadInterna
            {
                Id = Guid.NewGuid().ToString(),
                Fecha = DateTime.Now,
                PerteneceAId = v_usuario.Id,
                OportunidadId = v_oportunidad.Id,
                ContactoId = v_contacto.Id,
                Cambio = TipoCambio.Añadir,
                Tipo = Entidad.TipoEntidad.ActividadInterna
            };
            await _repositorioActividades.InsertAsync(v_actividadInterna, cancellationToken);
            return v_resultado;

        }
    }
}
