/*
 * Updates a stored activity from a request DTO, but only for meeting and manual activities whose
 * stored kind matches the requested kind. It loads the entity by id, overwrites its editable
 * fields with the request values, saves it through the repository and maps the saved result back
 * to the DTO type. When a meeting is marked as reviewed, the code first writes a separate internal
 * activity into the same activity repository, stamped with the requesting user, and only then
 * updates the meeting itself.
 */
#nullable disable

using Microsoft.AspNetCore.OData.Query;
using Microsoft.Extensions.Logging;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Actividades;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using ActividadInterna = Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio.ActividadInterna;
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.CasosDeUso.Excepciones;

namespace Dalrazo.Crm.Api.CasosDeUso.Actividades;

public class ActividadesActualiza : IActividadesActualiza
{
    /// <summary>
    /// Repositorio de Actividades.
    /// </summary>
    private IRepositorioActividades _repositorio;

    /// <summary>
    /// Usuario de petición.
    /// </summary>
    private IUsuarioDePeticion _usuarioDePeticion;

    /// <summary>
    /// Mapper
    /// </summary>
    private readonly IMapper _mapper;

    /// <summary>
    /// Constructor de Actividad.
    /// </summary>
    /// <param name="p_repositorio">El objeto de acceso a datos de Actividades.</param>
    public ActividadesActualiza(IRepositorioActividades p_repositorio, IMapper p_mapper, IUsuarioDePeticion p_usuarioDePeticion)
    {
        _repositorio = p_repositorio;
        _mapper = p_mapper;
        _usuarioDePeticion = p_usuarioDePeticion;
    }

    /// <summary>
    /// Ejecuta el caso de uso.
    /// </summary>
    /// <returns>La actividad actualizada.</returns>
    public async Task<Abstracciones.Modelos.Dtos.Actividad> EjecutaAsync(string id, Abstracciones.Modelos.Dtos.Actividad actividad, CancellationToken cancellationToken = default)
    {
        // A null result is the only not-found case checked here; it becomes NoExisteException, the
        // same error type the delete use case raises.
        Abstracciones.Modelos.Dominio.Actividad elemento = await _repositorio.FindAsync(id, cancellationToken);

        if (elemento == null)
        {
            throw new NoExisteException($"La actividad '{id}' no existe.");
        }
        // Both the stored entity and the request must be meetings; a stored meeting paired with a
        // manual request falls through to the final else and throws.
        if (elemento is Abstracciones.Modelos.Dominio.ActividadReunion reunion && actividad is Abstracciones.Modelos.Dtos.ActividadReunion reunionPeticion)
        {
            // Only a false-to-true change records the review: stored false with request true
            // inserts the entry, while true to true or any change to false inserts nothing.
            if (reunionPeticion.Revisada == true && reunion.Revisada == false)
            { 
                var v_usuario = await this._usuarioDePeticion.DameUsuario();

                // The internal entry gets its own GUID, a local-time timestamp, the current user
                // as owner and a link back to this meeting through ActividadId.
                await _repositorio.InsertAsync(new ActividadInterna()
                {
                    Id = Guid.NewGuid().ToString(),
                    Fecha = DateTime.Now,
                    PerteneceAId = v_usuario.Id,
                    OportunidadId = reunionPeticion.OportunidadId,
                    ActividadId = reunion.Id,
                    Cambio = Abstracciones.Modelos.Dominio.TipoCambio.ReunionRevisada,
                    Tipo = Abstracciones.Modelos.Dominio.Entidad.TipoEntidad.ActividadInterna,
                    Descripcion = $"Actividad revisada por el usuario {v_usuario.Nombre} {v_usuario.Apellido}.",
                }, cancellationToken);
            }
            
            // Every listed field is replaced with the request value, nulls included, so this is a
            // full overwrite and not a partial patch; Id and PerteneceAId keep their stored
            // values.
            reunion.Fecha = reunionPeticion.Fecha;
            reunion.OportunidadId = reunionPeticion.OportunidadId;
            reunion.AgendaId = reunionPeticion.AgendaId;
            reunion.Asunto = reunionPeticion.Asunto;
            reunion.Descripcion = reunionPeticion.Descripcion;
            reunion.Transcripcion = reunionPeticion.Transcripcion;
            reunion.Revisada = reunionPeticion.Revisada;
            reunion.CuentaId = reunionPeticion.CuentaId;
            elemento = await _repositorio.UpdateAsync(reunion, cancellationToken);

        }
        else if (elemento is Abstracciones.Modelos.Dominio.ActividadManual manual && actividad is Abstracciones.Modelos.Dtos.ActividadManual manualPeticion) 
        {
            manual.Fecha = manualPeticion.Fecha;
            manual.OportunidadId = manualPeticion.OportunidadId;
            manual.Asunto = manualPeticion.Asunto;
            manual.Descripcion = manualPeticion.Descripcion;
            manual.CuentaId = manualPeticion.CuentaId;
            elemento = await _repositorio.UpdateAsync(manual, cancellationToken);
        }
        else 
        {
            // Reached for unsupported kinds and also for mismatched stored and requested kinds.
            throw new NotImplementedException("Tipo de actividad no soportado");
        }

        // Maps the entity returned by UpdateAsync, not the instance edited above.
        return _mapper.Map<Abstracciones.Modelos.Dtos.Actividad>(elemento);
    }
}
