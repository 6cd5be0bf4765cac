/*
 * Contract to delete an opportunity by id, returning no value.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;

public interface IOportunidadesBorra
{
    Task EjecutaAsync(string id, CancellationToken cancellationToken = default);
}
