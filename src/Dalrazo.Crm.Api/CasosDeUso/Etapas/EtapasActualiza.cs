/*
 * Updates a stage's description and moves it to a new place in the chain of stages, where each
 * stage points to the one before it through AnteriorId. It loads the stage and rejects a missing
 * or protected one. It unlinks the stage from its current place, then links it after the requested
 * predecessor, and saves every stage it touched through the repository. Example: with A←B←C,
 * moving B after C makes C point to A and B point to C, giving A←C←B.
 */
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Etapas;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;

using AutoMapper;

using Microsoft.EntityFrameworkCore;

namespace Dalrazo.Crm.Api.CasosDeUso.Etapas
{
    internal class EtapasActualiza : IEtapasActualiza
    {
        private readonly IRepositorioEtapas _repositorioEtapas;
        private readonly IMapper _mapper;


        public EtapasActualiza(IRepositorioEtapas repositorioEtapas, IMapper mapper)
        {
            _repositorioEtapas = repositorioEtapas;
            _mapper = mapper;
        }

        public async Task<Abstracciones.Modelos.Dtos.Etapa> EjecutaAsync(string id, Abstracciones.Modelos.Dtos.Etapa etapa, CancellationToken cancellationToken = default)
        {

            // Both failures throw a plain Exception before anything is changed, so a missing or
            // protected stage leaves the chain untouched.
            var etapaAct = await _repositorioEtapas.FindAsync(id, cancellationToken);

            if (etapaAct == null)
                throw new Exception("La etapa no existe.");
            if (etapaAct.Protegida)
                throw new Exception("La etapa no se puede actualizar porque está protegida.");


            etapaAct.Descripcion = etapa.Descripcion;

            //Sacar la etapa de su sitio: su posterior pasa a seguir a su anterior
            var posterior = await _repositorioEtapas.Etapas.Where(e => e.AnteriorId == id).FirstOrDefaultAsync(cancellationToken);
            // When the stage is last in the chain there is no successor, and nothing needs to be
            // relinked.
            if (posterior != null)
            {
                posterior.AnteriorId = etapaAct.AnteriorId;
                await _repositorioEtapas.UpdateAsync(posterior, cancellationToken);
            }

            //Meterla tras la nueva anterior: la que seguía a esa pasa a seguir a esta
            var siguiente = await _repositorioEtapas.Etapas.Where(e => e.AnteriorId == etapa.AnteriorId && e.Id != id).FirstOrDefaultAsync(cancellationToken);
            if (siguiente != null)
            {
                siguiente.AnteriorId = id;
                await _repositorioEtapas.UpdateAsync(siguiente, cancellationToken);
            }
            // The new predecessor is assigned only after both lookups, so the queries above still
            // see the stage at its old place.
            etapaAct.AnteriorId=etapa.AnteriorId;
            await _repositorioEtapas.UpdateAsync(etapaAct, cancellationToken);
            
            return _mapper.Map<Abstracciones.Modelos.Dtos.Etapa>(etapaAct);
        }
    }
}
