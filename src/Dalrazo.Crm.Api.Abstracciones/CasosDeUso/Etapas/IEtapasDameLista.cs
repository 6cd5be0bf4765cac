/*
 * Contract returning stage DTOs as an IQueryable onto which OData query options can compose.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Etapas;

public interface IEtapasDameLista
{
    Task<IQueryable<Etapa>> EjecutaAsync(ODataQueryOptions<Etapa> query, CancellationToken cancellationToken = default);
}
