/*
 * Contact repository plus an IQueryable of contacts for composed queries.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

namespace Dalrazo.Crm.Api.Abstracciones.Repositorios;

public interface IRepositorioContactos : IRepositorio<Contacto>
{
    IQueryable<Contacto> Contactos { get; }
}
