/*
 * Deletes a stage from a chain linked through AnteriorId, where each stage points to the one
 * before it. The stage must exist and must not be protected. The stage that points to it is
 * relinked to its predecessor, and only then is the stage itself deleted.
 */
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Etapas;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.CasosDeUso.Etapas;
using Microsoft.EntityFrameworkCore;

namespace Dalrazo.Crm.Api.CasosDeUso.Etapas
{
    internal class EtapasBorra : IEtapasBorra
    {
        #region Miembros privados
        private readonly IRepositorioEtapas _repositorio;
        #endregion Miembros privados

        #region Constructores
        public EtapasBorra(IRepositorioEtapas repositorio)
        {
            _repositorio = repositorio;
        }
        #endregion Constructores

        #region Métodos públicos
        /// <inheritdoc/>
        public async Task EjecutaAsync(
            string id,
            CancellationToken cancellationToken = default
        )
        {
            var etapaAct = await _repositorio.FindAsync(id, cancellationToken) ?? throw new Exception("La etapa no existe.");
            
            if (etapaAct.Protegida)
                throw new Exception("La etapa no se puede borrar porque está protegida.");

            //Buscar si la etapaAct tiene algún posterior
            var etapaRel = await _repositorio.Etapas
            .Where(Etapa => Etapa.AnteriorId == id)
            .FirstOrDefaultAsync(cancellationToken);

            // Example: with A ← B ← C (C.AnteriorId = B, B.AnteriorId = A), deleting B finds C and
            // sets C.AnteriorId to A, giving A ← C. Deleting the first stage gives its successor a
            // null AnteriorId, which makes that successor the new first stage. Only the first
            // successor found is relinked.
            if(etapaRel != null)
            {
                //Apuntar el posterior de la etapaRel hacia la etapaAct.AnteriorId
                etapaRel.AnteriorId = etapaAct.AnteriorId;
                // The successor is saved before DeleteAsync so that no stage is left pointing at
                // the removed id.
                await _repositorio.UpdateAsync(etapaRel, cancellationToken);
            }

            await _repositorio.DeleteAsync(id, cancellationToken);
        }
        #endregion Métodos públicos
        
    }
}
