/*
 * Contract returning one stage DTO by id; the result is nullable, so callers must handle a missing
 * stage.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Etapas;

public interface IEtapasDameFicha
{
    Task<Etapa?> EjecutaAsync(string id, ODataQueryOptions<Etapa> query, CancellationToken cancellationToken = default);
}
