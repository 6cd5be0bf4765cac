/*
 * Contract returning one user DTO by id, with OData query options passed in.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Usuarios;

public interface IUsuarioDameFicha
{
    Task<Usuario> EjecutaAsync(string id, ODataQueryOptions<Usuario> query, CancellationToken cancellationToken = default);
}
