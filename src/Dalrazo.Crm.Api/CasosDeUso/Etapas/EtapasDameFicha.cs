/*
 * Reads a single stage by id. It projects the stage to its DTO through AutoMapper, applying the
 * OData query options supplied by the caller.
 */
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Etapas;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;

using AutoMapper;
using AutoMapper.AspNet.OData;

using Microsoft.AspNetCore.OData.Query;
using Microsoft.EntityFrameworkCore;

namespace Dalrazo.Crm.Api.CasosDeUso.Etapas
{
    internal class EtapasDameFicha : IEtapasDameFicha
    {
        private readonly IRepositorioEtapas _repositorio;
        private readonly IMapper _mapper;


        public EtapasDameFicha(IRepositorioEtapas repositorio, IMapper mapper)
        {
            _repositorio = repositorio;
            _mapper = mapper;

        }
        public async Task<Etapa?> EjecutaAsync(String id, ODataQueryOptions<Abstracciones.Modelos.Dtos.Etapa> query, CancellationToken cancellationToken = default)
        {
            // The id filter runs on the domain entities before GetQuery applies the OData options
            // and the mapping, so the options act only on the matching stage.
            var v_Etapa = await _repositorio.Etapas.Where(Etapa=>Etapa.Id == id).GetQuery(_mapper,query).FirstOrDefaultAsync();
            // A missing stage throws a plain Exception, so a null value is never returned despite
            // the nullable return type.
            if (v_Etapa == null) {
                throw new Exception("No existe la etapa");
            }
            return v_Etapa;
        }
    }
}
