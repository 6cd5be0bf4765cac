/*
 * Repository for Entidad. It inherits the generic key-based operations and exposes the context's
 * Entidad set as a queryable.
 */
using System.Linq;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Contextos;

namespace Dalrazo.Crm.Api.Repositorios;

internal class RepositorioEntidades : Repositorio<Entidad>, IRepositorioEntidades
{
    public RepositorioEntidades(ContextoCrm contexto)
        : base(contexto)
    {
    }

    public IQueryable<Entidad> Entidades => Contexto.Set<Entidad>();

}
