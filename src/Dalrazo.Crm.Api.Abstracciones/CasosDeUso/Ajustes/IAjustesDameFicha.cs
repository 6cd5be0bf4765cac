/*
 * Contract returning one setting DTO by id, with OData query options passed in for the
 * implementation.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Ajustes;

public interface IAjustesDameFicha
{
    Task<Ajuste> EjecutaAsync(string id, ODataQueryOptions<Ajuste> query, CancellationToken cancellationToken = default);
}
