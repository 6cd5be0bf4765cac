/*
 * Creates a reservation-type agenda entry from a request DTO, giving it a fresh GUID id and the
 * requesting user as owner. If an opportunity id is given, the opportunity must exist, and its
 * last-activity date is set to today's local date and saved before the agenda is inserted. A
 * missing opportunity throws NoExisteException with nothing written. The built entity is mapped
 * back to the Agenda DTO.
 */
#nullable disable

using AutoMapper;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.Extensions.Logging;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Agendas;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.CasosDeUso.Excepciones;

namespace Dalrazo.Crm.Api.CasosDeUso.Agendas;

/// <summary>
/// Caso de uso que crea una agenda.
/// </summary>
public class AgendasCrea : IAgendasCrea
{
    
/// <summary>
/// Repositorio de Agendaes.
/// </summary>
private IRepositorioAgendas _repositorio;

/// <summary>
/// Repositorio de oportunidad.
/// </summary>
private IRepositorioOportunidades _repositorioOportunidades;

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
/// <param name="p_repositorio">El objeto de acceso a datos de Agendes.</param>
public AgendasCrea(IRepositorioAgendas p_repositorio
    ,IRepositorioUsuarios p_repositorioUsuarios
    ,IUsuarioDePeticion p_usuarioDePeticion
    ,IMapper p_mapper
    , IRepositorioOportunidades p_repositorioOportunidades
    )
{
    _repositorio = p_repositorio;
    _repositorioUsuarios = p_repositorioUsuarios;
    _usuarioDePeticion = p_usuarioDePeticion;
    _mapper = p_mapper;
    _repositorioOportunidades = p_repositorioOportunidades;
}

/// <summary>
/// Ejecuta el caso de uso.
/// </summary>
/// <returns>La agenda creada.</returns>

    public async Task<Abstracciones.Modelos.Dtos.Agenda> EjecutaAsync(Abstracciones.Modelos.Dtos.Agenda agenda, CancellationToken cancellationToken = default)
    { 
        // The explicit cast accepts only AgendaReserva requests; any other Agenda subtype throws
        // InvalidCastException before anything is saved.
        var v_reservaAgenda = (Abstracciones.Modelos.Dtos.AgendaReserva)agenda;
        // The requesting user is resolved inside the initializer, so it is fetched even when the
        // opportunity check below later fails.
        var v_agenda = new Abstracciones.Modelos.Dominio.AgendaReserva()
        {
            Id = Guid.NewGuid().ToString(),
            Inicio = v_reservaAgenda.Inicio,
            Fin = v_reservaAgenda.Fin,
            Asunto = v_reservaAgenda.Asunto,
            Descripcion = v_reservaAgenda.Descripcion,
            CuentaId = v_reservaAgenda.CuentaId,
            OportunidadId = v_reservaAgenda.OportunidadId,

            PerteneceAId = (await _usuarioDePeticion.DameUsuario()).Id,
        };

        // Follows the same opportunity rule as ActividadesCrea: a null id skips the lookup, an
        // unknown id aborts, and a known one gets UltimaActividad refreshed.
        if(v_reservaAgenda.OportunidadId != null)
        {
            var v_oportunidad = await _repositorioOportunidades.FindAsync(v_reservaAgenda.OportunidadId, cancellationToken);

            if (v_oportunidad == null)
            {
                throw new NoExisteException("La oportunidad no existe.");
            }

            v_oportunidad.UltimaActividad = DateOnly.FromDateTime(DateTime.Now);
            await _repositorioOportunidades.UpdateAsync(v_oportunidad, cancellationToken);
        }

        // The agenda is inserted last, so the opportunity update has already been saved by the
        // time this runs.
        await _repositorio.InsertAsync(v_agenda, cancellationToken );

        // Maps the locally built entity, not a repository result.
        var resultado = _mapper.Map<Abstracciones.Modelos.Dtos.Agenda>(v_agenda);

        return resultado;
    }
}
