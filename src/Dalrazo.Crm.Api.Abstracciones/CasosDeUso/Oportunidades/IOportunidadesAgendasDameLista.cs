/*
 * Contract returning the agenda entries of opportunity id as an IQueryable that OData query
 * options can still compose onto.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;

public interface IOportunidadesAgendasDameLista
{
    Task<IQueryable<Agenda>> EjecutaAsync(string id, ODataQueryOptions<Agenda> query, CancellationToken cancellationToken = default);
}
