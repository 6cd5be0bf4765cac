/*
 * Creates a contact. A new domain contact is built from the DTO with a freshly generated id, the
 * requesting user is added to its De collection, the contact is inserted, and the same in-memory
 * instance is mapped back to the DTO. Any Id sent in the DTO is ignored.
 */
using System;
using System.Threading.Tasks;
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Contactos;
using Dominio = Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;

namespace Dalrazo.Crm.Api.CasosDeUso.Contactos
{
    internal class ContactosCrea : IContactosCrea
    {
        #region Miembros privados
        private readonly IRepositorioContactos _repositorio;
        private readonly IRepositorioUsuarios _repositorioUsuarios;
        private readonly IUsuarioDePeticion _usuarioDePeticion;
        private readonly IMapper _mapper;
        #endregion Miembros privados

        #region Constructores
        public ContactosCrea(
            IRepositorioContactos repositorio,
            IUsuarioDePeticion usuarioDePeticion,
            IMapper mapper, IRepositorioUsuarios repositorioUsuarios
        )
        {
            _repositorio = repositorio;
            _repositorioUsuarios = repositorioUsuarios;
            _usuarioDePeticion = usuarioDePeticion;
            _mapper = mapper;
        }
        #endregion Constructores

        #region Métodos públicos
        /// <inheritdoc/>
        public async Task<Contacto> EjecutaAsync(
            Contacto contacto,
            CancellationToken cancellationToken = default
        )
        {
            var v_contacto = new Dominio.Contacto
            {
                Id = Guid.NewGuid().ToString(),
                Nombre = contacto.Nombre,
                Apellido = contacto.Apellido,
                Email = contacto.Email,
                Telefono = contacto.Telefono,
                Cargo = contacto.Cargo,
                Descripcion = contacto.Descripcion,
            };

            // The user is attached before InsertAsync so the link is saved together with the new
            // contact. De must already be a non-null collection on a new Dominio.Contacto, or Add
            // throws.
            v_contacto.De.Add(await _usuarioDePeticion.DameUsuario());

            await _repositorio.InsertAsync(v_contacto, cancellationToken);

            // The response is mapped from the object passed to InsertAsync, not from a value
            // returned by the repository.
            return _mapper.Map<Contacto>(v_contacto);
        }
        #endregion Métodos públicos
    }
}
