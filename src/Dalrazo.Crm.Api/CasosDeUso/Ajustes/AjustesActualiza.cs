/*
 * Overwrites the value of a stored setting. The setting is fetched by id, its Valor is rebuilt
 * from the incoming DTO, and the entity the repository returns is mapped back to the DTO. A
 * missing id raises NoExisteException before anything is written.
 */
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Ajustes;
using Dominio = Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.CasosDeUso.Excepciones;

namespace Dalrazo.Crm.Api.CasosDeUso.Ajustes
{
    /// <inheritdoc/>
    public class AjustesActualiza : IAjustesActualiza
    {
        #region Miembros privados
        private readonly IRepositorioAjustes _repositorio;
        private readonly IMapper _mapper;
        #endregion Miembros privados

        #region Constructores
        /// <summary>
        /// Constructor del caso de uso.
        /// </summary>
        /// <param name="repositorio">Repositorio de ajustes.</param>
        /// <param name="mapper">Mapper.</param>
        public AjustesActualiza(IRepositorioAjustes repositorio, IMapper mapper)
        {
            _repositorio = repositorio;
            _mapper = mapper;
        }
        #endregion Constructores

        #region Métodos públicos
        /// <inheritdoc/>
        public async Task<Ajuste> EjecutaAsync(string id, Ajuste ajuste, CancellationToken cancellationToken = default)
        {
            var ajusteOriginal = await _repositorio.FindAsync(id, cancellationToken);
            if (ajusteOriginal == null) throw new NoExisteException($"El ajuste '{id}' no existe.");

            // A fresh ValorAjuste is built holding only MesesActividad, so nothing else from the
            // previous value object is carried over. ajuste.Valor must be non-null, or this line
            // throws NullReferenceException.
            ajusteOriginal.Valor = new Dominio.ValorAjuste()
            {
                MesesActividad = ajuste.Valor.MesesActividad
            };
            // The response is mapped from the entity UpdateAsync returns, not from ajusteOriginal.
            var ajustePersistido = await _repositorio.UpdateAsync(ajusteOriginal, cancellationToken);
            return _mapper.Map<Ajuste>(ajustePersistido);
        }
        #endregion Métodos públicos
    }
}
