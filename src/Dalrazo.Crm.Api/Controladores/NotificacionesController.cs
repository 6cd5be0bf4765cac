/*
 * Provides read and delete access to notifications, with no create or update action here. Each
 * action takes its use case from dependency injection and forwards the id or the OData query
 * options. It returns 200 with the result, or 204 after a deletion.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Notificaciones;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.OData.Atributos;

namespace Dalrazo.Crm.Api.Controladores;

[ApiController]
public class NotificacionesController : ODataController
{
    [HttpGet("notificaciones/{id}", Name = "GetNotificacion")]
    [FiltrosOData(AllowedQueryOptions.All,
        Permitidos = AllowedQueryOptions.Select
                   | AllowedQueryOptions.Expand)]
    public async Task<ActionResult<Notificacion>> GetNotificacion(
        [FromServices] INotificacionesDameFicha casoDeUso,
        [FromRoute] string id,
        ODataQueryOptions<Notificacion> query)
    {
        var respuesta = await casoDeUso.EjecutaAsync(id,
            query);

        return Ok(respuesta);
    }

    /// <summary>
    /// The list endpoint passes FiltrosOData an explicit set of Filter, Select, Count, Skip and Top
    /// rather than All. Expand and OrderBy are among the options left out of that set.
    /// </summary>
    [HttpGet("notificaciones", Name = "GetNotificaciones")]
    [FiltrosOData(AllowedQueryOptions.Filter
                | AllowedQueryOptions.Select
                | AllowedQueryOptions.Count
                | AllowedQueryOptions.Skip
                | AllowedQueryOptions.Top)]
    public async Task<ActionResult<Notificacion[]>> GetNotificaciones(
        [FromServices] INotificacionesDameLista casoDeUso,
        ODataQueryOptions<Notificacion> query)
    {
        var respuesta = await casoDeUso.EjecutaAsync(query);

        return Ok(respuesta);
    }

    [HttpDelete("notificaciones/{id}", Name = "DeleteNotificacion")]
    public async Task<ActionResult> DeleteNotificacion(
        [FromServices] INotificacionesBorra casoDeUso,
        [FromRoute] string id)
    {
        await casoDeUso.EjecutaAsync(id);

        return NoContent();
    }
}
