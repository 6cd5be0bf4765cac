/*
 * Contract to delete an agenda entry by id, returning no value.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Agendas;

public interface IAgendasBorra
{
    Task EjecutaAsync(string id, CancellationToken cancellationToken = default);
}
