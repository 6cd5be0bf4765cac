/*
 * Repository of Entidad items plus an IQueryable for composed queries.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

namespace Dalrazo.Crm.Api.Abstracciones.Repositorios;

public interface IRepositorioEntidades : IRepositorio<Entidad>
{
    IQueryable<Entidad> Entidades { get; }
}
