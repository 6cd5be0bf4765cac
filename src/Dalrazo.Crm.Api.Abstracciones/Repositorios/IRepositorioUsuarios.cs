/*
 * User repository; UsuarioDePeticion queries its Usuarios to find a user by email.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

namespace Dalrazo.Crm.Api.Abstracciones.Repositorios;

public interface IRepositorioUsuarios : IRepositorio<Usuario>
{
    IQueryable<Usuario> Usuarios { get; }
}
