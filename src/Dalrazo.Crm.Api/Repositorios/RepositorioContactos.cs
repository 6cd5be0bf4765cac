/*
 * Repository for Contacto. It inherits the generic key-based operations and exposes the context's
 * Contacto set as a queryable.
 */
using System.Linq;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Contextos;


namespace Dalrazo.Crm.Api.Repositorios;

internal class RepositorioContactos : Repositorio<Contacto>, IRepositorioContactos
{
    public RepositorioContactos(ContextoCrm contexto)
        : base(contexto)
    {
    }

    public IQueryable<Contacto> Contactos => Contexto.Set<Contacto>();

}
