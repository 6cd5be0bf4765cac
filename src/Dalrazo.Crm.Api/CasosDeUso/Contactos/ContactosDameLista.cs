/*
 * Returns the contacts set as a Contacto query with the request's OData options applied through
 * AutoMapper's OData extension. The result is an IQueryable, so the caller enumerates it, and this
 * method does not consult the requesting user.
 */
using AutoMapper;
using AutoMapper.AspNet.OData;
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Contactos;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Dalrazo.CasosDeUso.Excepciones;

namespace Dalrazo.Crm.Api.CasosDeUso.Contactos
{
    internal class ContactosDameLista : IContactosDameLista
    {
        #region Miembros privados
        private readonly IRepositorioContactos _repositorio;
        private readonly IUsuarioDePeticion _usuarioDePeticion;
        private readonly IMapper _mapper;
        #endregion Miembros privados

        #region Constructores
        public ContactosDameLista(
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
        public async Task<IQueryable<Contacto>> EjecutaAsync(
            ODataQueryOptions<Contacto> query,
            CancellationToken cancellationToken = default
        )
        {
            // GetQueryAsync applies the query options and projects domain contacts to Contacto. An
            // empty store yields an empty query rather than an error.
            return await _repositorio.Contactos.GetQueryAsync(_mapper, query);
        }
        #endregion Métodos públicos
    }
}
