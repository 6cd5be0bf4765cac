/*
 * Repository for Oportunidad. It inherits the generic key-based operations and exposes the
 * context's Oportunidad set as a queryable.
 */
using System.Linq;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Contextos;

namespace Dalrazo.Crm.Api.Repositorios;

internal class RepositorioOportunidades : Repositorio<Oportunidad>, IRepositorioOportunidades
{
    public RepositorioOportunidades(ContextoCrm contexto)
        : base(contexto)
    {
    }

    public IQueryable<Oportunidad> Oportunidades => Contexto.Set<Oportunidad>();

}
