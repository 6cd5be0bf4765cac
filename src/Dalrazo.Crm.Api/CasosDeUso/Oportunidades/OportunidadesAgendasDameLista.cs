/*
 * Lists the bookings of one opportunity as an OData query over Agenda DTOs, applying the caller's
 * query options through AutoMapper's OData extension.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using AutoMapper.AspNet.OData;
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;

namespace Dalrazo.Crm.Api.CasosDeUso.Oportunidades
{
    internal class OportunidadesAgendasDameLista : IOportunidadesAgendasDameLista
    {
        private readonly IRepositorioOportunidades _repositorio;
        private readonly IUsuarioDePeticion _usuarioDePeticion;
        private readonly IMapper _mapper;
        public OportunidadesAgendasDameLista(IRepositorioOportunidades repositorio,
                                          IUsuarioDePeticion usuarioDePeticion,
                                          IMapper mapper)
        {
            _repositorio = repositorio;
            _usuarioDePeticion = usuarioDePeticion;
            _mapper = mapper;
        }

        /// <summary>
        /// The opportunity is filtered by id and its Agenda collection is flattened with
        /// SelectMany. GetQueryAsync then maps to the DTO and applies the filter, sort and paging
        /// options. An unknown id gives an empty result, not an exception.
        /// </summary>
        public async Task<IQueryable<Agenda>> EjecutaAsync(string id, ODataQueryOptions<Agenda> query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await _repositorio.Oportunidades
                                     .Where(oportunidad => oportunidad.Id == id)
                                     .SelectMany(oportunidad => oportunidad.Agenda)
                                     .GetQueryAsync(_mapper, query);
        }
    }
}
