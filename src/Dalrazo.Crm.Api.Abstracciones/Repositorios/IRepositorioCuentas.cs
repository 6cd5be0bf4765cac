/*
 * Account repository plus an IQueryable of accounts for composed queries.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

namespace Dalrazo.Crm.Api.Abstracciones.Repositorios;

public interface IRepositorioCuentas : IRepositorio<Cuenta>
{
    IQueryable<Cuenta> Cuentas { get; }
}
