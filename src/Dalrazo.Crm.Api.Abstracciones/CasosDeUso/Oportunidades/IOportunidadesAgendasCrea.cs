/*
 * Contract creating an agenda entry under opportunity id and returning it.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;

public interface IOportunidadesAgendasCrea
{
    Task<Agenda> EjecutaAsync(string id, Agenda agenda, CancellationToken cancellationToken = default);
}
