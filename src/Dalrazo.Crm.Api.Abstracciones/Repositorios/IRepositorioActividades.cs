/*
 * Activity repository, also exposing activities as an IQueryable for composed queries.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

namespace Dalrazo.Crm.Api.Abstracciones.Repositorios;

public interface IRepositorioActividades : IRepositorio<Actividad>
{
    IQueryable<Actividad> Actividades { get; }
}
