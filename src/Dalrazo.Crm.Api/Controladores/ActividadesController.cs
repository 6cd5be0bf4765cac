/*
 * Exposes activities over HTTP with list, single-record, create, update and delete actions. Each
 * action takes its use case from the request's services and passes the route id, the body or the
 * parsed OData query options to that use case's single EjecutaAsync call. Each action adds no
 * logic of its own beyond wrapping the awaited result: 200 with the result, or 204 for delete.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Actividades;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.OData.Atributos;
using System.Threading.Tasks;

namespace Dalrazo.Crm.Api.Controladores;

[ApiController]
public class ActividadesController : ODataController
{
    /// <summary>
    /// The list action passes the allowed options to FiltrosOData positionally, while the
    /// single-record action sets Permitidos by name and lists Expand in place of Filter, Top, Skip
    /// and Count.
    /// </summary>
    [HttpGet("actividades", Name = "GetActividades")]
    [FiltrosOData(AllowedQueryOptions.Filter | AllowedQueryOptions.Select | AllowedQueryOptions.Top | AllowedQueryOptions.Skip | AllowedQueryOptions.Count)]
    public async Task<ActionResult<Actividad[]>> GetActividades(
        [FromServices] IActividadesDameLista casoDeUso,
        ODataQueryOptions<Actividad> actividadQuery)
    {
        // actividadQuery is built from the request's query string and is handed on unapplied; any
        // $filter, $top or $skip takes effect only inside the use case.
        var response = await casoDeUso.EjecutaAsync(
            actividadQuery);

        return Ok(response);
    }

    [HttpGet("actividades/{id}", Name = "GetActividad")]
    [FiltrosOData(Permitidos = AllowedQueryOptions.Expand | AllowedQueryOptions.Select)]
    public async Task<ActionResult<Actividad>> GetActividad(
        [FromServices] IActividadesDameFicha casoDeUso,
        [FromRoute] string id,
        ODataQueryOptions<Actividad> actividadQuery)
    {
        var response = await casoDeUso.EjecutaAsync(
            id,
            actividadQuery);

        return Ok(response);
    }

    [HttpPost("actividades", Name = "PostActividad")]
    public async Task<ActionResult<Actividad>> PostActividad(
        [FromServices] IActividadesCrea casoDeUso,
        [FromBody] Actividad actividadPeticion)
    {
        var response = await casoDeUso.EjecutaAsync(
            actividadPeticion);

        return Ok(response);
    }

    [HttpDelete("actividades/{id}", Name = "DeleteActividad")]
    public async Task<ActionResult> DeleteActividad(
        [FromServices] IActividadesBorra casoDeUso,
        [FromRoute] string id)
    {
        // Whatever happens for an id that does not exist is decided inside the use case; this
        // action answers 204 whenever the call returns without throwing.
        await casoDeUso.EjecutaAsync(
            id);

        return NoContent();
    }

    [HttpPut("actividades/{id}", Name = "PutActividad")]
    public async Task<ActionResult<Actividad>> PutActividad(
        [FromServices] IActividadesActualiza casoDeUso,
        [FromRoute] string id,
        [FromBody] Actividad actividadPeticion)
    {
        var response = await casoDeUso.EjecutaAsync(
            id,
            actividadPeticion);

        return Ok(response);
    }
}
