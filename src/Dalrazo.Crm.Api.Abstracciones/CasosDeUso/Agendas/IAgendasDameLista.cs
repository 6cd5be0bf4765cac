/*
 * Contract returning agenda DTOs as an IQueryable onto which OData query options can compose.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Agendas;

public interface IAgendasDameLista
{
    Task<IQueryable<Agenda>> EjecutaAsync(ODataQueryOptions<Agenda> query, CancellationToken cancellationToken = default);
}
