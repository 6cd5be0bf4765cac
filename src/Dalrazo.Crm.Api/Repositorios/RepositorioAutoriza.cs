/*
 * Repository for Autoriza. It inherits the generic key-based operations and exposes the context's
 * Autoriza set as a queryable.
 */
using System.Linq;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Contextos;

namespace Dalrazo.Crm.Api.Repositorios;

internal class RepositorioAutoriza : Repositorio<Autoriza>, IRepositorioAutoriza
{
    public RepositorioAutoriza(ContextoCrm contexto)
        : base(contexto)
    {
    }

    public IQueryable<Autoriza> Autoriza => Contexto.Set<Autoriza>();

}
