/*
 * Contract to delete a contact by id, returning no value.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Contactos;

public interface IContactosBorra
{
    Task EjecutaAsync(string id, CancellationToken cancellationToken = default);
}
