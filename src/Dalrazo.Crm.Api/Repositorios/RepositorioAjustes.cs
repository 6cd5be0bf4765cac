/*
 * Repository for Ajuste. It inherits the generic key-based operations and exposes the context's
 * Ajuste set as a queryable.
 */
using System.Linq;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Contextos;

namespace Dalrazo.Crm.Api.Repositorios;

internal class RepositorioAjustes : Repositorio<Ajuste>, IRepositorioAjustes
{
    public RepositorioAjustes(ContextoCrm contexto)
        : base(contexto)
    {
    }

    public IQueryable<Ajuste> Ajustes => Contexto.Set<Ajuste>();

}
