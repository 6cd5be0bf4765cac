/*
 * Contract returning user DTOs as an IQueryable onto which OData query options can compose.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Usuarios;

public interface IUsuarioDameLista
{
    Task<IQueryable<Usuario>> EjecutaAsync(ODataQueryOptions<Usuario> query, CancellationToken cancellationToken = default);
}
