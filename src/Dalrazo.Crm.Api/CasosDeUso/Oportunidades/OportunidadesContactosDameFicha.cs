/*
 * Reads one contact of one opportunity. It narrows to the opportunity by id, flattens its
 * Contactos, filters to the contact id and projects to the contact DTO with the caller's OData
 * options. The result is null when the opportunity is missing and also when the contact exists but
 * is not linked to it. Both cases raise the same NoExisteException.
 */
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;

using AutoMapper;
using AutoMapper.AspNet.OData;

using Microsoft.AspNetCore.OData.Query;
using Microsoft.EntityFrameworkCore;

namespace Dalrazo.Crm.Api.CasosDeUso.Oportunidades
{
    internal class OportunidadesContactosDameFicha : IOportunidadesContactosDameFicha
    {
        private readonly IRepositorioOportunidades _repositorio;
        private readonly IUsuarioDePeticion _usuarioDePeticion;
        private readonly IMapper _mapper;

        public OportunidadesContactosDameFicha(IRepositorioOportunidades repositorio, IUsuarioDePeticion usuarioDePeticion, IMapper mapper)
        {
            _repositorio = repositorio;
            _usuarioDePeticion = usuarioDePeticion;
            _mapper = mapper;
        }

        public async Task<Abstracciones.Modelos.Dtos.Contacto?> EjecutaAsync(String id,String contactoId, ODataQueryOptions<Abstracciones.Modelos.Dtos.Contacto> query, CancellationToken cancellationToken = default)
        {
            // SelectMany replaces the query's element type with Contacto, so GetQuery maps
            // contacts, not opportunities.
            var v_ref = await _repositorio.Oportunidades.Where(o => o.Id == id).SelectMany(o => o.Contactos).Where(c=>c.Id == contactoId).GetQuery(_mapper, query).FirstOrDefaultAsync(cancellationToken);
            if (v_ref == null)
            {
                throw new NoExisteException($"El contacto '{contactoId}' no existe");

            }
            return v_ref;
           
        }
    }
}
