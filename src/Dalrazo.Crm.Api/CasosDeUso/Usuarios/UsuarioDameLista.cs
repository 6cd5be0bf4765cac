/*
 * Returns the users as a query with the caller's OData options applied and projected to DTOs by
 * AutoMapper.
 */
using AutoMapper;
using AutoMapper.AspNet.OData;
using DTO = Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.EntityFrameworkCore;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Usuarios;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;

namespace Dalrazo.Crm.Api.CasosDeUso.Usuarios;

internal class UsuarioDameLista : IUsuarioDameLista
{
    private readonly IRepositorioUsuarios _repositorio;
    private readonly IUsuarioDePeticion _usuarioDePeticion;
    private readonly IMapper _mapper;

    public UsuarioDameLista(IRepositorioUsuarios repositorio, IUsuarioDePeticion usuarioDePeticion, IMapper mapper)
    {
        _repositorio = repositorio;
        _usuarioDePeticion = usuarioDePeticion;
        _mapper = mapper;
    }

    public async Task<IQueryable<DTO.Usuario>> EjecutaAsync(ODataQueryOptions<DTO.Usuario> query, CancellationToken cancellationToken = default)
    {
        // The request user is resolved here, but the query returned below is built from the
        // repository's Usuarios without reference to it.
        var usuario = await _usuarioDePeticion.DameUsuario();
        // GetQueryAsync applies the filter, ordering and paging options before handing back the
        // IQueryable.
        return await _repositorio.Usuarios.GetQueryAsync(_mapper, query);
    }
}
