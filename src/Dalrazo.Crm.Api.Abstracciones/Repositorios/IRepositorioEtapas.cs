/*
 * Stage repository plus an IQueryable of stages for composed queries.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

namespace Dalrazo.Crm.Api.Abstracciones.Repositorios;

public interface IRepositorioEtapas : IRepositorio<Etapa>
{
    IQueryable<Etapa> Etapas { get; }
}
