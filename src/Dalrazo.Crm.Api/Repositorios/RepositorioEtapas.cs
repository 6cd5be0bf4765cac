/*
 * Repository for Etapa. It inherits the generic key-based operations and exposes the context's
 * Etapa set as a queryable.
 */
using System.Linq;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Contextos;

namespace Dalrazo.Crm.Api.Repositorios;

internal class RepositorioEtapas : Repositorio<Etapa>, IRepositorioEtapas
{
    public RepositorioEtapas(ContextoCrm contexto)
        : base(contexto)
    {
    }

    public IQueryable<Etapa> Etapas => Contexto.Set<Etapa>();

}
