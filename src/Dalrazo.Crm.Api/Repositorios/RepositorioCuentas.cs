/*
 * Repository for Cuenta. It inherits the generic key-based operations and exposes the context's
 * Cuenta set as a queryable.
 */
using System.Linq;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Contextos;

namespace Dalrazo.Crm.Api.Repositorios;

internal class RepositorioCuentas : Repositorio<Cuenta>, IRepositorioCuentas
{
    public RepositorioCuentas(ContextoCrm contexto)
        : base(contexto)
    {
    }

    public IQueryable<Cuenta> Cuentas => Contexto.Set<Cuenta>();

}
