/*
 * Contract yielding the domain Usuario behind the current request.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

namespace Dalrazo.Crm.Api.Abstracciones.Servicios;

public interface IUsuarioDePeticion
{
    Task<Usuario> DameUsuario();
}
