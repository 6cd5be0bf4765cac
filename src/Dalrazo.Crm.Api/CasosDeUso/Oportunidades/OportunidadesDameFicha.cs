/*
 * Reads a single opportunity by id. It projects it to the DTO with the caller's OData options and
 * throws NoExisteException when no row matches.
 */
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.CasosDeUso.Excepciones;

using AutoMapper;
using AutoMapper.AspNet.OData;

using Microsoft.AspNetCore.OData.Query;
using Microsoft.EntityFrameworkCore;

namespace Dalrazo.Crm.Api.CasosDeUso.Oportunidades
{
    internal class OportunidadesDameFicha : IOportunidadesDameFicha
    {
        private readonly IRepositorioOportunidades _repositorio;
        private readonly Abstracciones.Servicios.IUsuarioDePeticion _usuarioDePeticion;
        private readonly IMapper _mapper;

        public OportunidadesDameFicha(IRepositorioOportunidades repositorio, Abstracciones.Servicios.IUsuarioDePeticion usuarioDePeticion, IMapper mapper)
        {
            _repositorio = repositorio;
            _usuarioDePeticion = usuarioDePeticion;
            _mapper = mapper;

        }
        public async Task<Oportunidad?> EjecutaAsync(String id, ODataQueryOptions<Abstracciones.Modelos.Dtos.Oportunidad> query, CancellationToken cancellationToken = default)
        {
            // The id filter comes before GetQuery, so OData options such as select and expand
            // apply only to the matching opportunity.
            var v_oportunidad = await _repositorio.Oportunidades.Where(oportunidad=>oportunidad.Id == id).GetQuery(_mapper,query).FirstOrDefaultAsync(cancellationToken);
            // Because a missing row throws, the nullable result is never null when it is returned.
            if (v_oportunidad == null) {
                throw new NoExisteException("No existe la oportunidad");
            }
            return v_oportunidad;
        }
    }
}
