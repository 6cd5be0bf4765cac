/*
 * Contract linking a contact to opportunity id; the contact goes in and comes back as an id-only
 * Referencia.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;

public interface IOportunidadesContactosCrea
{
    Task<Referencia> EjecutaAsync(string id, Referencia contactoId, CancellationToken cancellationToken = default);
}
