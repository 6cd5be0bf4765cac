#nullable disable

using AutoMapper;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.Extensions.Logging;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Agendas;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;



using Microsoft.EntityFrameworkCore;


namespace Dalrazo.Crm.Api.CasosDeUso.Agendas;

/// <summary>
/// Caso de uso que añade un asistente a una agenda.
/// </summary>
public class AgendasAsistentesCrea : IAgendasAsistentesCrea
{        
/// <summary>
/// Repositorio de agenda.
/// </summary>
private IRepositorioAgendas _repositorio;

/// <summary>
/// Repositorio de Contacto.
/// </summary>
private IRepositorioContactos _repositorioContactos;

/// <summary>
/// Repositorio de usuario
/// </summary>
private IRepositorioUsuarios _repositorioUsuarios;

/// <summary>
/// Usuario de petición.
/// </summary>
private IUsuarioDePeticion _usuarioDePeticion;



/// <summary>
/// Mapper
/// </summary>
private readonly IMapper _mapper;


/// <summary>
/// Constructor de Agenda.
/// </summary>
/// <param name="p_repositorio">El objeto de acceso a datos de Agendas.</param>
public AgendasAsistentesCrea(IRepositorioAgendas p_repositorio
    ,IRepositorioUsuarios p_repositorioUsuarios
    ,IUsuarioDePeticion p_usuarioDePeticion
    , IMapper p_mapper
    , IRepositorioContactos p_repositorioContactos
    )
{
    _repositorio = p_repositorio;
    _repositorioUsuarios = p_repositorioUsuarios;
    _usuarioDePeticion = p_usuarioDePeticion;
    _mapper = p_mapper;
    _repositorioContactos = p_repositorioContactos;
}

/// <summary>
/// Ejecuta el caso de uso.
/// </summary>
/// <returns>La referencia del contacto añadido.</returns>

    public async Task<Referencia> EjecutaAsync(string id, Referencia contactoId, CancellationToken cancellationToken = default)
    { 
        // Only AgendaReserva agendas have attendees. An id that belongs to another agenda type is
        // handled like an unknown id and ends in the exception below.
        Abstracciones.Modelos.Dominio.AgendaReserva v_agenda = await _repositorio.Agenda.OfType<Abstracciones.Modelos.Dominio.AgendaReserva>().Where(a => a.Id == id).FirstOrDefaultAsync(cancellationToken);

        if (v_agenda == null)
        {
            throw new Exception("La agenda no existe.");
        }

        Abstracciones.Modelos.Dominio.Contacto c = await _repositorioContactos.Contactos.Where(u => u.Id == contactoId.Id).FirstOrDefaultAsync(cancellationToken);
        
        if (c == null)
        {
            throw new Exception("El contacto no existe.");
        }
      
        // The contact goes into the agenda's Contactos collection, and nothing is stored until
        // UpdateAsync runs. This code does not check whether the contact is already in the list.
        v_agenda.Contactos.Add(c);

        await _repositorio.UpdateAsync(v_agenda, cancellationToken );

        // The returned reference is mapped from the caller's contactoId, not from the loaded
        // contact.
        return _mapper.Map<Referencia>(contactoId);
    }
}
