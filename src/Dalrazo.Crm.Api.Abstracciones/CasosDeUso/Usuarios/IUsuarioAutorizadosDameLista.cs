/*
 * Contract returning the Autoriza links for user idUsuario as an IQueryable that OData query
 * options can compose onto.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Usuarios;

public interface IUsuarioAutorizadosDameLista
{
    Task<IQueryable<Autoriza>> EjecutaAsync(string idUsuario, ODataQueryOptions<Autoriza> query, CancellationToken cancellationToken = default);
}
