/*
 * User-permission link repository plus an IQueryable of links for queries.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

namespace Dalrazo.Crm.Api.Abstracciones.Repositorios;

public interface IRepositorioAutoriza : IRepositorio<Autoriza>
{
    IQueryable<Autoriza> Autoriza { get; }
}
