/*
 * Creates a stage and links it into the chain that AnteriorId forms. The new stage gets a fresh
 * GUID id, is never protected, and is placed after the requested predecessor. Any stage that
 * followed that predecessor is repointed to the new stage, so the chain does not fork.
 */
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Etapas;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;

using AutoMapper;

using Microsoft.EntityFrameworkCore;

namespace Dalrazo.Crm.Api.CasosDeUso.Etapas
{
    internal class EtapasCrea : IEtapasCrea
    {
        private readonly IRepositorioEtapas _repositorio;
        private readonly IUsuarioDePeticion _usuarioDePeticion;
        private readonly IMapper _mapper;


        public EtapasCrea(IRepositorioEtapas repositorio, IUsuarioDePeticion usuarioDePeticion, IMapper mapper)
        {
            _repositorio = repositorio;
            _usuarioDePeticion = usuarioDePeticion;
            _mapper = mapper;
        }

        public async Task<Abstracciones.Modelos.Dtos.Etapa> EjecutaAsync(Abstracciones.Modelos.Dtos.Etapa etapa, CancellationToken cancellationToken=default)
        {
            var v_etapa = new Abstracciones.Modelos.Dominio.Etapa()
            {
                Id = Guid.NewGuid().ToString(),
                Descripcion = etapa.Descripcion,
                Protegida = false,
                AnteriorId = etapa.AnteriorId

            };
            // Only the first match is relinked. A null AnteriorId compares as IS NULL under EF
            // Core's null handling, so the new stage takes the head of the chain and the old head
            // follows it.
            var posible = await _repositorio.Etapas.Where(Etapa => Etapa.AnteriorId == etapa.AnteriorId).FirstOrDefaultAsync(cancellationToken);
            if (posible != null)
            {
                // The existing follower is pointed at the new stage's id before the new stage row
                // is inserted.
                posible.AnteriorId = v_etapa.Id;
                await _repositorio.UpdateAsync(posible, cancellationToken);
            }
            await _repositorio.InsertAsync(v_etapa, cancellationToken);
            
            return _mapper.Map<Abstracciones.Modelos.Dtos.Etapa>(v_etapa);
        }
    }
}
