/*
 * Creates a user from a DTO and fills its two access lists before inserting it. The requesting
 * user is always added to PermiteUsuarios, followed by the users whose ids the DTO lists, loaded
 * in one query. PuedeVerUsuarios is filled by looking up each listed id separately. Any id that
 * does not resolve aborts with an exception before the insert, and the new entity is mapped back
 * to a DTO.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Usuarios;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using DTO = Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;

namespace Dalrazo.Crm.Api.CasosDeUso.Usuarios;

internal class UsuarioCrea : IUsuarioCrea
{
    private readonly IRepositorioUsuarios _repositorio;
    private readonly IRepositorioAutoriza _repositorioAutoriza;
    private readonly IUsuarioDePeticion _usuarioDePeticion;
    private readonly IRepositorioEntidades _repositorioEntidades;
    private readonly IMapper _mapper;

    public UsuarioCrea(IRepositorioUsuarios repositorio, IRepositorioAutoriza repositorioAutoriza, IMapper mapper, IUsuarioDePeticion usuarioDePeticion)
    {
        _repositorio = repositorio;
        _repositorioAutoriza = repositorioAutoriza;
        _mapper = mapper;
        _usuarioDePeticion = usuarioDePeticion;
    }

    public async Task<DTO.Usuario> EjecutaAsync(DTO.Usuario usuario, CancellationToken cancellationToken = default)
    {
        var entidad = new Usuario()
        {
            Id = Guid.NewGuid().ToString(),
            Nombre = usuario.Nombre,
            Apellido = usuario.Apellido,
            Email = usuario.Email,
            Telefono = usuario.Telefono,
            Cargo = usuario.Cargo,
            Admin = usuario.Admin,
            FechaAlta = usuario.FechaAlta
        };

        entidad.PermiteUsuarios.Add(await _usuarioDePeticion.DameUsuario());

        // The count check below compares loaded rows with requested ids, so a repeated id, e.g.
        // [a, a], loads one row against two ids and is rejected as invalid.
        var permitidosIds = usuario.PermiteUsuarios.Select(p => p.Id).ToList();

        var usuariosPermitidos = await _repositorio.Usuarios.Where(u => permitidosIds.Contains(u.Id)).ToListAsync(cancellationToken);
        if (usuariosPermitidos.Count != permitidosIds.Count)
        {
            throw new Exception("Uno o más usuarios permitidos no son válidos.");
        }
        else if (usuariosPermitidos.Any(permitido => permitido == null))
        {
            throw new Exception("El usuario permitido no es un usuario válido.");
        }

        entidad.PermiteUsuarios.AddRange(usuariosPermitidos);

        // Task.WhenAll runs one FindAsync per listed user and keeps the results in request order;
        // a null entry means that id was not found.
        var puedeVerUsuarios = await Task.WhenAll(usuario.PuedeVerUsuarios.Select(permitido => _repositorio.FindAsync(permitido.Id, cancellationToken)));
        if (puedeVerUsuarios.Any(permitido => permitido == null))
        {
            throw new Exception("El usuario al que se solicita acceso no es un usuario válido.");
        }

        entidad.PuedeVerUsuarios.AddRange(puedeVerUsuarios!);

        await _repositorio.InsertAsync(entidad, cancellationToken);

        return _mapper.Map<DTO.Usuario>(entidad);
    }
}
