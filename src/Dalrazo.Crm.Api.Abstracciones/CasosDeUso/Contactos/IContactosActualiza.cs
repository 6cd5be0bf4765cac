/*
 * Contract to update the contact with this id and return the resulting DTO.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Contactos;

public interface IContactosActualiza
{
    Task<Contacto> EjecutaAsync(string id, Contacto contacto, CancellationToken cancellationToken = default);
}
