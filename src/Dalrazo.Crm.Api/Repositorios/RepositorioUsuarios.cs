/*
 * Repository for Usuario. It inherits the generic key-based operations and exposes the context's
 * Usuario set as a queryable.
 */
using System.Linq;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Contextos;

namespace Dalrazo.Crm.Api.Repositorios;

internal class RepositorioUsuarios : Repositorio<Usuario>, IRepositorioUsuarios
{
    public RepositorioUsuarios(ContextoCrm contexto)
        : base(contexto)
    {
    }

    public IQueryable<Usuario> Usuarios => Contexto.Set<Usuario>();

}
