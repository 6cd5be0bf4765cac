/*
 * Contract returning opportunity DTOs as an IQueryable onto which OData query options can compose.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;

public interface IOportunidadesDameLista
{
    Task<IQueryable<Oportunidad>> EjecutaAsync(ODataQueryOptions<Oportunidad> query, CancellationToken cancellationToken = default);
}
