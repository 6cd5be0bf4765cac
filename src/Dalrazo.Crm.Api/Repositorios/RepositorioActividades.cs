/*
 * Repository for domain Actividad. It inherits the generic key-based operations and exposes the
 * context's Actividad set as a queryable for use cases.
 */
using System.Linq;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Contextos;

namespace Dalrazo.Crm.Api.Repositorios;

internal class RepositorioActividades : Repositorio<Actividad>, IRepositorioActividades
{
    public RepositorioActividades(ContextoCrm contexto)
        : base(contexto)
    {
    }

    public IQueryable<Actividad> Actividades => Contexto.Set<Actividad>();

}
