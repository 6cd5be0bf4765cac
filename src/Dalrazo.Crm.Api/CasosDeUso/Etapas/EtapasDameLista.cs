/*
 * Lists stages in chain order. The OData options decide which stages are included, and the order
 * comes from walking the AnteriorId links starting at the stage with no predecessor. Each stage on
 * the chain that also appears in the filtered query is collected. The collected domain stages are
 * then mapped to Etapa DTOs and returned as an in-memory query.
 */
using AutoMapper;
using AutoMapper.AspNet.OData;
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Etapas;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dominio = Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Microsoft.EntityFrameworkCore;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using System.Text.Json;

namespace Dalrazo.Crm.Api.CasosDeUso.Etapas
{
    internal class EtapasDameLista : IEtapasDameLista
    {
        #region Miembros privados
        private readonly IRepositorioEtapas _repositorio;
        private readonly IMapper _mapper;
        #endregion Miembros privados

        #region Constructores
        public EtapasDameLista(IRepositorioEtapas repositorio, IMapper mapper) 
        {
            _repositorio = repositorio;
            _mapper = mapper;
        }
        #endregion Constructores

        #region Métodos públicos
        /// <inheritdoc/>
        public async Task<IQueryable<Etapa>> EjecutaAsync(ODataQueryOptions<Etapa> query, CancellationToken cancellationToken = default)
        {
           // This query serves only as a membership test. Its projection and ordering do not shape
           // the returned items, which are mapped from the full domain entities.
           var etapas = await _repositorio.Etapas.GetQueryAsync(_mapper, query);

             // Cargar todas las etapas en memoria indexadas por su Id
            var todas = _repositorio.Etapas.ToDictionary(e => e.Id);
            var etapasOrdenadas = new List<Dominio.Etapa>();

            // Primera etapa: esta no tiene anterior
            var etapaActual = _repositorio.Etapas.FirstOrDefault(e => e.AnteriorId == null);

            while (etapaActual != null)
            {
                // Example: for chain A ← B ← C with a filter matching A and C, the result is [A,
                // C]. Stages not reachable from the first stage are never visited and so never
                // returned.
                if (etapas.Any(filtrada => filtrada.Id == etapaActual.Id))
                {
                    etapasOrdenadas.Add(etapaActual);
                }
                // The lookup replaces etapaActual with the dictionary entry for the same id. If
                // that id is absent, etapaActual becomes null and the walk ends.
                todas.TryGetValue(etapaActual.Id, out etapaActual);

                if (etapaActual != null)
                {
                    // The next stage is the one whose AnteriorId equals the current id; when no
                    // such stage exists, the loop stops.
                    etapaActual = _repositorio.Etapas.FirstOrDefault(e => e.AnteriorId == etapaActual.Id);
                }
                
            }

            // AsQueryable wraps the mapped array, so any later query operators run in memory.
            return _mapper.Map<Etapa[]>(etapasOrdenadas.ToArray()).AsQueryable();
        }
        #endregion Métodos públicos
    }
}
