/*
 * Lists the authorization rows in which a given user is the authorized side, as an OData-queryable
 * set.
 */
using AutoMapper;
using AutoMapper.AspNet.OData;
using AutoMapper.QueryableExtensions;
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Usuarios;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Dalrazo.OData.Atributos;

namespace Dalrazo.Crm.Api.CasosDeUso.Usuarios
{
    internal class UsuarioAutorizadosDameLista : IUsuarioAutorizadosDameLista
    {
       
        private readonly IRepositorioUsuarios _repositorio;
        private readonly IRepositorioAutoriza _repositorioAutoriza;
        private readonly IUsuarioDePeticion _usuarioDePeticion;
        private readonly IMapper _mapper;

        public UsuarioAutorizadosDameLista(IRepositorioUsuarios repositorio,  IUsuarioDePeticion usuarioDePeticion,IMapper mapper, IRepositorioAutoriza repositorioAutoriza)
        {
            _repositorio = repositorio;
            _usuarioDePeticion = usuarioDePeticion;
            _mapper = mapper;
            _repositorioAutoriza = repositorioAutoriza;
        }
        public async Task<IQueryable<Autoriza>> EjecutaAsync(string idUsuario,ODataQueryOptions<Autoriza> query, CancellationToken cancellationToken = default)
        {
            var usuarioDePeticion = await _usuarioDePeticion.DameUsuario();
            // The Where on UsuarioAutId runs before GetQueryAsync, which applies the client's
            // OData options and projects with the mapper. A client $filter can therefore only
            // narrow that user's rows, and an id with no rows gives an empty result.
            return await _repositorioAutoriza.Autoriza
                .Where(aut => aut.UsuarioAutId == idUsuario)
                .GetQueryAsync(_mapper, query);
        }
    }
}
