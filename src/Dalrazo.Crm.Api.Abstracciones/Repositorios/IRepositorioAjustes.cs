/*
 * Settings repository plus an IQueryable of settings for composed queries.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

namespace Dalrazo.Crm.Api.Abstracciones.Repositorios;

public interface IRepositorioAjustes : IRepositorio<Ajuste>
{
    IQueryable<Ajuste> Ajustes { get; }
}
