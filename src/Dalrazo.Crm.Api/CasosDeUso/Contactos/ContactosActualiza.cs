/*
 * Updates a contact's editable fields. The stored contact is loaded by id, six fields are copied
 * from the DTO, and the entity the repository returns is mapped back to a Contacto. A missing id
 * throws NoExisteException, and its message does not include the id.
 */
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Contactos;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.CasosDeUso.Excepciones;

namespace Dalrazo.Crm.Api.CasosDeUso.Contactos
{
    internal class ContactosActualiza : IContactosActualiza
    {
        #region Miembros privados
        private readonly IRepositorioContactos _repositorio;
        private readonly IMapper _mapper;
        #endregion Miembros privados

        #region Constructores
        public ContactosActualiza(IRepositorioContactos repositorio, IMapper mapper)
        {
            _repositorio = repositorio;
            _mapper = mapper;
        }
        #endregion Constructores

        #region Métodos públicos
        /// <inheritdoc/>
        public async Task<Contacto> EjecutaAsync(
            string id,
            Contacto contacto,
            CancellationToken cancellationToken = default)
        {
            // The ?? throw form ends the method before any field is touched when FindAsync returns
            // null.
            var contactoOriginal = await _repositorio.FindAsync(id, cancellationToken)
                ?? throw new NoExisteException("El contacto no existe.");

            // Each copied field is overwritten exactly as given, including null values from the
            // DTO. Properties not listed here, such as De, stay as stored.
            contactoOriginal.Nombre = contacto.Nombre;
            contactoOriginal.Apellido = contacto.Apellido;
            contactoOriginal.Email = contacto.Email;
            contactoOriginal.Telefono = contacto.Telefono;
            contactoOriginal.Cargo = contacto.Cargo;
            contactoOriginal.Descripcion = contacto.Descripcion;

            var contactoPersistido = await _repositorio.UpdateAsync(contactoOriginal, cancellationToken);

            return _mapper.Map<Contacto>(contactoPersistido);
        }
        #endregion Métodos públicos
    }
}
