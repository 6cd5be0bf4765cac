/*
 * Lists the contacts linked to one opportunity as a query. It filters opportunities by id,
 * flattens their Contactos and applies the caller's OData options through AutoMapper's
 * GetQueryAsync.
 */
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;

using AutoMapper;
using AutoMapper.AspNet.OData;

using Microsoft.AspNetCore.OData.Query;

using System.Linq;

namespace Dalrazo.Crm.Api.CasosDeUso.Oportunidades
{
    internal class OportunidadesContactosDameLista : IOportunidadesContactosDameLista
    {
        private readonly IRepositorioOportunidades _repositorio;
        private readonly IUsuarioDePeticion _usuarioDePeticion;
        private readonly IMapper _mapper;

        public OportunidadesContactosDameLista(IRepositorioOportunidades repositorio, IUsuarioDePeticion usuarioDePeticion, IMapper mapper)
        {
            _repositorio = repositorio;
            _usuarioDePeticion = usuarioDePeticion;
            _mapper = mapper;
        }

        public async Task<IQueryable<Abstracciones.Modelos.Dtos.Contacto>> EjecutaAsync(String id, ODataQueryOptions<Abstracciones.Modelos.Dtos.Contacto> query, CancellationToken cancellationToken = default)
        {
            // An unknown opportunity id gives an empty sequence rather than an exception, because
            // SelectMany over no opportunities yields no contacts.
            return await _repositorio.Oportunidades.Where(oportunidad => oportunidad.Id == id).SelectMany(oportunidad => oportunidad.Contactos).GetQueryAsync(_mapper, query);
           
        }
    }
}
