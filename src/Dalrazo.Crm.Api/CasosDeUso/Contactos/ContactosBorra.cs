/*
 * Deletes a contact by id by handing the removal to the repository. The repository's
 * KeyNotFoundException for an unknown id becomes a NoExisteException that names the id.
 */
using AutoMapper;
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Contactos;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.CasosDeUso.Excepciones;

namespace Dalrazo.Crm.Api.CasosDeUso.Contactos
{
    internal class ContactosBorra : IContactosBorra
    {
        #region Miembros privados
        private readonly IRepositorioContactos _repositorio;
        #endregion Miembros privados

        #region Constructores
        public ContactosBorra(IRepositorioContactos repositorio)
        {
            _repositorio = repositorio;
        }
        #endregion Constructores

        #region Métodos públicos
        /// <inheritdoc/>
        public async Task EjecutaAsync(string id, CancellationToken cancellationToken = default)
        {
            try
            {
                // No existence check is made first; a missing contact is detected only through the
                // exception the repository throws.
                await _repositorio.DeleteAsync(id, cancellationToken);
            }
            catch (KeyNotFoundException)
            {
                throw new NoExisteException($"El contacto '{id}' no existe.");
            }
        }
        #endregion Métodos públicos
        
    }
}
