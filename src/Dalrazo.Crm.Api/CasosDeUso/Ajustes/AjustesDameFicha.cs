/*
 * Returns one setting by id, shaped by OData query options. The repository's Ajustes set is
 * filtered to the id, then AutoMapper's OData extension projects it to the Ajuste DTO while
 * applying the request's options, and the first result is returned. When nothing comes back, the
 * use case throws NoExisteException.
 */
using AutoMapper;
using AutoMapper.AspNet.OData;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.EntityFrameworkCore;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Ajustes;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Dalrazo.CasosDeUso.Excepciones;

namespace Dalrazo.Crm.Api.CasosDeUso.Ajustes
{
    /// <inheritdoc/>
    internal class AjustesDameFicha : IAjustesDameFicha
    {
        #region Miembros privados
        private readonly IRepositorioAjustes _repositorio;
        private readonly IUsuarioDePeticion _usuarioDePeticion;
        private readonly IMapper _mapper;
        #endregion Miembros privados

        #region Constructores
        /// <summary>
        /// Constructor del caso de uso.
        /// </summary>
        /// <param name="repositorio">Repositorio de ajustes.</param>
        /// <param name="usuarioDePeticion">Usuario de la petición.</param>
        /// <param name="mapper">Mapper.</param>
        public AjustesDameFicha(
            IRepositorioAjustes repositorio,
            IUsuarioDePeticion usuarioDePeticion,
            IMapper mapper
        )
        {
            _repositorio = repositorio;
            _usuarioDePeticion = usuarioDePeticion;
            _mapper = mapper;
        }
        #endregion Constructores
        
        #region Métodos públicos

        /// <inheritdoc/>
        public async Task<Ajuste> EjecutaAsync(string id, ODataQueryOptions<Ajuste> query, CancellationToken cancellationToken = default)
        {
            // The id filter runs on the domain set before GetQuery, so the OData options can only
            // shape or further narrow that single row.
            var ajuste = await _repositorio.Ajustes
                .Where(ajuste => ajuste.Id == id)
                .GetQuery(_mapper, query)
                .FirstOrDefaultAsync();
            // A null here also covers a row that exists but is excluded by the request's OData
            // filter, which is then reported as not existing.
            if (ajuste == null) throw new NoExisteException($"El ajuste '{id}' no existe.");
            return ajuste;
        }
        #endregion Métodos públicos
    }
}
