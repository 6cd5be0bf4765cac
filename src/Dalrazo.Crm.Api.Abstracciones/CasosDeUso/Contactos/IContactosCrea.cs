/*
 * Contract that creates a contact from a DTO and returns it.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Contactos;

public interface IContactosCrea
{
    Task<Contacto> EjecutaAsync(Contacto contacto, CancellationToken cancellationToken = default);
}
