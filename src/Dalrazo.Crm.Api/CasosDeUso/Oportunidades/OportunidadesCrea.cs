/*
 * Creates an opportunity owned by the requesting user and logs its creation. It copies the DTO
 * fields into a new domain entity with a fresh GUID id and fills in defaults for the date and the
 * stage. After inserting the opportunity, it writes an ActividadInterna row with change type
 * Crear. It returns the DTO mapped from the saved entity.
 */
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using ActividadInterna = Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio.ActividadInterna;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;

using AutoMapper;

namespace Dalrazo.Crm.Api.CasosDeUso.Oportunidades
{
    internal class OportunidadesCrea : IOportunidadesCrea
    {
        private readonly IRepositorioOportunidades _repositorio;
        private readonly IRepositorioActividades _repositorioActividades;
        private readonly Abstracciones.Servicios.IUsuarioDePeticion _usuarioDePeticion;
        private readonly IMapper _mapper;


        public OportunidadesCrea(IRepositorioOportunidades repositorio ,Abstracciones.Servicios.IUsuarioDePeticion usuarioDePeticion, IMapper mapper, IRepositorioActividades p_repositorioActividades)
        {
            _repositorio = repositorio;
            _usuarioDePeticion = usuarioDePeticion;
            _mapper = mapper;
            _repositorioActividades = p_repositorioActividades;
        }

        public async Task<Abstracciones.Modelos.Dtos.Oportunidad> EjecutaAsync(Abstracciones.Modelos.Dtos.Oportunidad oportunidad, CancellationToken cancellationToken=default)
        {
            var v_oportunidad = new Abstracciones.Modelos.Dominio.Oportunidad()
            {
                Id = Guid.NewGuid().ToString(),
                Titulo = oportunidad.Titulo,
                Descripcion = oportunidad.Descripcion,
                Fecha = oportunidad.Fecha != default ? oportunidad.Fecha : DateOnly.FromDateTime(DateTime.Today),
                ValorEconomico = oportunidad.ValorEconomico,
                EtapaId = oportunidad.EtapaId,
                De = await _usuarioDePeticion.DameUsuario()

            };
            // The check reads the input DTO's EtapaId, so a null stage falls back to this fixed
            // stage id.
            if (oportunidad.EtapaId == null)
            {
                v_oportunidad.EtapaId = "6BB202DC-B2A5-F38C-CE43-8CB19C63D9C7";
            }
            await _repositorio.InsertAsync(v_oportunidad, cancellationToken);
            // The result is mapped before the activity is written, so it reflects only the
            // opportunity's own fields.
            var resultado = _mapper.Map<Abstracciones.Modelos.Dtos.Oportunidad>(v_oportunidad);
            var actividadInterna = new ActividadInterna
            {
                Id = Guid.NewGuid().ToString(),
                Fecha = DateTime.Now,
                PerteneceAId = v_oportunidad.De.Id,
                OportunidadId = v_oportunidad.Id,
                Cambio = TipoCambio.Crear,
                Tipo = Abstracciones.Modelos.Dominio.Entidad.TipoEntidad.ActividadInterna
            };
            await _repositorioActividades.InsertAsync(actividadInterna, cancellationToken);
            return resultado;

        }
    }
}
