/*
 * Contract detaching contact contactoId from opportunity id; completes with no result.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;

public interface IOportunidadesContactosBorra
{
    Task EjecutaAsync(string id, string contactoId, CancellationToken cancellationToken = default);
}
