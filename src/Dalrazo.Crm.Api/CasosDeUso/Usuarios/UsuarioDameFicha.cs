/*
 * Fetches a single user by id with its PermiteUsuarios and PuedeVerUsuarios collections included,
 * lets the OData options shape the projection to the DTO through AutoMapper's GetQuery, and throws
 * when no user matches.
 */
using AutoMapper;
using AutoMapper.AspNet.OData;
using DTO = Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.EntityFrameworkCore;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Usuarios;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;

namespace Dalrazo.Crm.Api.CasosDeUso.Usuarios;

internal class UsuarioDameFicha : IUsuarioDameFicha
{
    private readonly IRepositorioUsuarios _repositorio;
    private readonly IUsuarioDePeticion _usuarioDePeticion;
    private readonly IMapper _mapper;

    public UsuarioDameFicha(IRepositorioUsuarios repositorio, IUsuarioDePeticion usuarioDePeticion, IMapper mapper)
    {
        _repositorio = repositorio;
        _usuarioDePeticion = usuarioDePeticion;
        _mapper = mapper;
    }

    public async Task<DTO.Usuario> EjecutaAsync(string id, ODataQueryOptions<DTO.Usuario> query, CancellationToken cancellationToken = default)
    {
        // The id filter is applied before GetQuery, so the OData options act on at most one row
        // and FirstOrDefaultAsync returns it or null.
        var resultado = await _repositorio.Usuarios.Include(usuario => usuario.PermiteUsuarios).Include(usuario => usuario.PuedeVerUsuarios).Where(usuario => usuario.Id == id).GetQuery(_mapper, query).FirstOrDefaultAsync();
        if (resultado == null)
        {
            throw new Exception("No existe el usuario");
        }
        return resultado;
    }
}
