/*
 * Opportunity repository plus an IQueryable of opportunities for composed filtering and loading.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

namespace Dalrazo.Crm.Api.Abstracciones.Repositorios;

public interface IRepositorioOportunidades : IRepositorio<Oportunidad>
{
    IQueryable<Oportunidad> Oportunidades { get; }
}
