/*
 * Contract returning one opportunity DTO by id; the result is nullable, so callers must handle no
 * match.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;

public interface IOportunidadesDameFicha
{
    Task<Oportunidad?> EjecutaAsync(string id, ODataQueryOptions<Oportunidad> query, CancellationToken cancellationToken = default);
}
