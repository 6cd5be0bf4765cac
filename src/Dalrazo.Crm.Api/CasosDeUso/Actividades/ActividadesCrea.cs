/*
 * Creates a new activity from a request DTO by building a meeting or manual domain entity with a
 * fresh GUID id and the requesting user as owner. When the activity is tied to an opportunity,
 * that opportunity must exist, and its last-activity date is moved to today before the activity is
 * inserted. A missing opportunity therefore ends the call with nothing written. The result is the
 * built entity mapped back to the DTO type.
 */
#nullable disable

using AutoMapper;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.Extensions.Logging;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Actividades;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Dalrazo.CasosDeUso.Excepciones;

namespace Dalrazo.Crm.Api.CasosDeUso.Actividades;

public class ActividadesCrea : IActividadesCrea
{

    /// <summary>
    /// Repositorio de Actividades.
    /// </summary>
    private IRepositorioActividades _repositorio;

    /// <summary>
    /// Repositorio de usuario
    /// </summary>
    private IRepositorioUsuarios _repositorioUsuarios;

    /// <summary>
    /// Usuario de petición.
    /// </summary>
    private IUsuarioDePeticion _usuarioDePeticion;

    /// <summary>
    /// Repositorio de oportunidades.
    /// </summary>
    private IRepositorioOportunidades _repositorioOportunidades;

    /// <summary>
    /// Mapper
    /// </summary>
    private readonly IMapper _mapper;

    /// <summary>
    /// Constructor de Actividad.
    /// </summary>
    /// <param name="p_repositorio">El objeto de acceso a datos de Actividades.</param>
    public ActividadesCrea(IRepositorioActividades p_repositorio
        , IRepositorioUsuarios p_repositorioUsuarios
        , IUsuarioDePeticion p_usuarioDePeticion
        , IMapper mapper
        , IRepositorioOportunidades p_repositorioOportunidades
        )
    {
        _repositorio = p_repositorio;
        _repositorioUsuarios = p_repositorioUsuarios;
        _usuarioDePeticion = p_usuarioDePeticion;
        _mapper = mapper;
        _repositorioOportunidades = p_repositorioOportunidades;
    }

    /// <summary>
    /// Ejecuta el caso de uso.
    /// </summary>
    /// <returns>La actividad creada.</returns>

    public async Task<Abstracciones.Modelos.Dtos.Actividad> EjecutaAsync(Abstracciones.Modelos.Dtos.Actividad actividad, CancellationToken cancellationToken = default)
    {
        Abstracciones.Modelos.Dominio.Actividad v_actividad;
        // Each DTO subtype is copied field by field into its matching domain type; Revisada is
        // taken as sent and, unlike in the update use case, no internal review entry is written.
        if (actividad is Abstracciones.Modelos.Dtos.ActividadReunion reunion)
        {
            v_actividad = new Abstracciones.Modelos.Dominio.ActividadReunion()
            {
                Id = Guid.NewGuid().ToString(),
                Fecha = reunion.Fecha,
                OportunidadId = reunion.OportunidadId,
                AgendaId = reunion.AgendaId,
                Asunto = reunion.Asunto,
                Descripcion = reunion.Descripcion,
                Transcripcion = reunion.Transcripcion,
                Revisada = reunion.Revisada,
                CuentaId = reunion.CuentaId
            };                  
        }
        else if (actividad is Abstracciones.Modelos.Dtos.ActividadManual manual)
        {
            v_actividad = new Abstracciones.Modelos.Dominio.ActividadManual()
            {
                Id = Guid.NewGuid().ToString(),
                Fecha = manual.Fecha,
                OportunidadId = manual.OportunidadId,
                Asunto = manual.Asunto,
                Descripcion = manual.Descripcion,
                CuentaId = manual.CuentaId
            };
        }
        else
        {
            // Any Actividad DTO that is neither a meeting nor a manual activity stops here, before
            // any repository call.
            throw new NotImplementedException("Tipo de actividad no soportado");
        }
        // The owner comes from the request's user, not from the DTO.
        v_actividad.PerteneceAId = (await _usuarioDePeticion.DameUsuario()).Id;

        // A null OportunidadId skips the lookup, so activities without an opportunity are inserted
        // directly.
        if (v_actividad.OportunidadId != null)
        { 
            var v_oportunidad = await _repositorioOportunidades.FindAsync(v_actividad.OportunidadId, cancellationToken);

            if (v_oportunidad == null)
            {
                throw new NoExisteException("La oportunidad no existe.");
            }

            // Only the local calendar day is kept, so an activity created late in the evening
            // stamps the local date of that evening.
            v_oportunidad.UltimaActividad = DateOnly.FromDateTime(DateTime.Now);
            await _repositorioOportunidades.UpdateAsync(v_oportunidad, cancellationToken);
        }

        await _repositorio.InsertAsync(v_actividad, cancellationToken);
        // Maps the locally built entity rather than anything returned by InsertAsync.
        return _mapper.Map<Abstracciones.Modelos.Dtos.Actividad>(v_actividad);
    }
}
