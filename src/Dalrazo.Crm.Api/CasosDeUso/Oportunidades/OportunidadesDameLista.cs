/*
 * Lists opportunities as a query shaped by the caller's OData options. It maps domain
 * opportunities to DTOs through AutoMapper's GetQueryAsync.
 */
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;

using AutoMapper;
using AutoMapper.AspNet.OData;

using Microsoft.AspNetCore.OData.Query;
using Microsoft.EntityFrameworkCore;

namespace Dalrazo.Crm.Api.CasosDeUso.Oportunidades
{
    internal class OportunidadesDameLista : IOportunidadesDameLista
    {
        private readonly IRepositorioOportunidades _repositorio;
        private readonly Abstracciones.Servicios.IUsuarioDePeticion _usuarioDePeticion;
        private readonly IRepositorioAjustes _repositorioAjustes;
        private readonly IMapper _mapper;

        public OportunidadesDameLista(IRepositorioOportunidades p_repositorio, Abstracciones.Servicios.IUsuarioDePeticion p_usuarioDePeticion, IMapper p_mapper, IRepositorioAjustes p_repositorioAjustes)
        {
            _repositorio = p_repositorio;
            _usuarioDePeticion = p_usuarioDePeticion;
            _mapper = p_mapper;
            _repositorioAjustes = p_repositorioAjustes;
            
        }

        public async Task<IQueryable<Oportunidad>> EjecutaAsync(ODataQueryOptions<Abstracciones.Modelos.Dtos.Oportunidad> peticion, CancellationToken cancellationToken = default)
        {
            // This method applies no filter of its own before the OData options, so the options
            // decide which opportunities are returned and how.
            return await _repositorio.Oportunidades.GetQueryAsync(_mapper, peticion);
        }
    }
}
