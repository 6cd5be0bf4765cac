/*
 * Updates a stored user from an incoming user object. The record is loaded by id and its editable
 * fields are overwritten. The Baja flag is turned into a deactivation date, and the repository's
 * saved result is mapped back with AutoMapper.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.EntityFrameworkCore;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Usuarios;
using Dalrazo.Crm.Api.Abstracciones.Excepciones;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.OData.Atributos;

namespace Dalrazo.Crm.Api.CasosDeUso.Usuarios
{
    internal class UsuarioActualiza : IUsuarioActualiza
    {
        private readonly IRepositorioUsuarios _repositorio;
        private readonly IMapper _mapper;

        public UsuarioActualiza(IRepositorioUsuarios repositorio,IMapper mapper)
        {
            _repositorio = repositorio;
            _mapper = mapper;
        }
        public async Task<Usuario> EjecutaAsync(string id, Usuario usuario, CancellationToken cancellationToken = default)
        {
            var usuarioBd = await _repositorio.FindAsync(id, cancellationToken);
            // An unknown id stops here, before any field is copied or saved.
            if (usuarioBd == null)
            {
                throw new KeyNotFoundException($"Usuario con id {id} no encontrado.");
            }
            usuarioBd.Nombre = usuario.Nombre;
            usuarioBd.Apellido = usuario.Apellido;
            usuarioBd.Email = usuario.Email;
            usuarioBd.Telefono = usuario.Telefono;
            usuarioBd.Cargo = usuario.Cargo;
            usuarioBd.Admin = usuario.Admin;
            usuarioBd.FechaAlta = usuario.FechaAlta;
            // Baja true keeps an existing FechaBaja and only fills it with the local current time
            // when it was null, so resending an already deactivated user keeps its original date.
            // Baja false always clears FechaBaja.
            if (usuario.Baja)
            {
                usuarioBd.FechaBaja ??= DateTime.Now;
            }
            else
            {
                usuarioBd.FechaBaja = null;
            }
            var usuarioDominio = await _repositorio.UpdateAsync(usuarioBd,cancellationToken);
            return _mapper.Map<Usuario>(usuarioDominio);
        }
    }
}
