/*
 * Resolves the current request's domain user. It reads the identity name through
 * IHttpContextAccessor, queries the repository's Usuarios IQueryable with EF Core's
 * FirstOrDefaultAsync, and turns a missing context, a missing name or no matching row into
 * NoPermitidoException. Errors raised by the query itself propagate unchanged.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;

namespace Dalrazo.Crm.Api.Servicios;

/// <summary>
/// Usuario de la petición: el Usuario cuyo Email es el nombre del token.
/// </summary>
internal class UsuarioDePeticion(IHttpContextAccessor httpContextAccessor, IRepositorioUsuarios repositorio) : IUsuarioDePeticion
{
    public async Task<Usuario> DameUsuario()
    {
        // Null-conditional chain: no HttpContext, no Identity, or an identity without a name all
        // yield null here.
        var email = httpContextAccessor.HttpContext?.User.Identity?.Name;
        // A null name skips the database entirely; a skipped query and a query with no match both
        // reach the ?? throw. The == comparison runs in the database, so its case sensitivity
        // follows the provider's rules.
        return (email is null ? null : await repositorio.Usuarios.FirstOrDefaultAsync(usuario => usuario.Email == email))
            ?? throw new NoPermitidoException("El usuario de la petición no está dado de alta.");
    }
}
