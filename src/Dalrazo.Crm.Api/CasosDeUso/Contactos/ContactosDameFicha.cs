/*
 * Returns one contact shaped by OData options and tells a missing contact apart from one the query
 * does not yield. Existence is checked first on the raw Contactos set. Then the set with De
 * included is filtered to the id, projected through AutoMapper's OData extension, and read. The
 * first failure gives NoExisteException and the second gives NoPermitidoException.
 */
using AutoMapper;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.EntityFrameworkCore;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Contactos;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Dalrazo.CasosDeUso.Excepciones;
using AutoMapper.AspNet.OData;


namespace Dalrazo.Crm.Api.CasosDeUso.Contactos
{
    internal class ContactosDameFicha : IContactosDameFicha
    {
        #region Miembros privados
        private readonly IRepositorioContactos _repositorio;
        private readonly IUsuarioDePeticion _usuarioDePeticion;
        private readonly IMapper _mapper;
        #endregion Miembros privados

        #region Constructores
        public ContactosDameFicha(
            IRepositorioContactos repositorio,
            IUsuarioDePeticion usuarioDePeticion,
            IMapper mapper
        )
        {
            _repositorio = repositorio;
            _usuarioDePeticion = usuarioDePeticion;
            _mapper = mapper;
        }
        #endregion Constructores
        
        #region Métodos públicos

        /// <inheritdoc/>
        public async Task<Contacto> EjecutaAsync(
            string id,
            ODataQueryOptions<Contacto> query,
            CancellationToken cancellationToken = default
        )
        {
           // The requesting user is resolved before any query, but the returned value is not kept.
           await  _usuarioDePeticion.DameUsuario();
            // Any runs synchronously against the unfiltered set, so it answers only whether the id
            // exists at all.
            if (!_repositorio.Contactos.Any(contacto => contacto.Id == id))
            {
                throw new NoExisteException($"El contacto '{id}' no existe.");
            }

            var contacto = await _repositorio.Contactos
                .Include(contacto => contacto.De)
                .Where(contacto => contacto.Id == id)
                .GetQuery(_mapper, query)
                .FirstOrDefaultAsync();

            // This is reached only when the id exists but the projected query returned nothing.
            // The use case reports that as a permission denial rather than as absence.
            if (contacto == null)
            {
                throw new NoPermitidoException($"No estás autorizado a acceder al contacto '{id}'.");
            }

            return contacto;
        }
        #endregion Métodos públicos
    }
}
