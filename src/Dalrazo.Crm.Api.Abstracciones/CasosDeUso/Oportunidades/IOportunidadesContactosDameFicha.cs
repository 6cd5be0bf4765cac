/*
 * Contract returning contact contactoId within opportunity id; the result is nullable, so callers
 * must handle no match there.
 */
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;

public interface IOportunidadesContactosDameFicha
{
    Task<Contacto?> EjecutaAsync(string id, string contactoId, ODataQueryOptions<Contacto> query, CancellationToken cancellationToken = default);
}
