/*
 * Exposes HTTP endpoints for agendas and their attendees. Each action takes one use-case interface
 * from dependency injection and hands it the route values, the body or the OData query options. It
 * returns the use case's result without changing it. No state is kept between calls, and no action
 * depends on another having run first. Reads, creates and updates answer 200 with the use case's
 * result, and deletes answer 204 with no body.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Agendas;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.OData.Atributos;

namespace Dalrazo.Crm.Api.Controladores;

[ApiController]
public class AgendasController : ODataController
{
    /// <summary>
    /// The single-agenda read passes FiltrosOData the same All set as the list endpoint, plus a
    /// Permitidos value of Select | Expand. OData builds ODataQueryOptions&lt;Agenda&gt; from the
    /// request's query string, and the action passes it to the use case untouched.
    /// </summary>
    [HttpGet("agendas/{id}", Name = "GetAgenda")]
    [FiltrosOData(AllowedQueryOptions.All,
        Permitidos = AllowedQueryOptions.Select
                   | AllowedQueryOptions.Expand)]
    public async Task<ActionResult<Agenda>> GetAgenda(
        [FromServices] IAgendasDameFicha casoDeUso,
        [FromRoute] string id,
        ODataQueryOptions<Agenda> agendaPeticion)
    {
        var respuesta = await casoDeUso.EjecutaAsync(id,
            agendaPeticion);

        return Ok(respuesta);
    }

    [HttpGet("agendas", Name = "GetAgendas")]
    [FiltrosOData(AllowedQueryOptions.All)]
    public async Task<ActionResult<Agenda[]>> GetAgendas(
        [FromServices] IAgendasDameLista casoDeUso,
        ODataQueryOptions<Agenda> agendaPeticion)
    {
        var respuesta = await casoDeUso.EjecutaAsync(agendaPeticion);

        return Ok(respuesta);
    }

    [HttpPost("agendas", Name = "PostAgenda")]
    public async Task<ActionResult<Agenda>> PostAgenda(
        [FromServices] IAgendasCrea casoDeUso,
        [FromBody] Agenda agendaBody)
    {
        var respuesta = await casoDeUso.EjecutaAsync(agendaBody);

        return Ok(respuesta);
    }

    [HttpDelete("agendas/{id}", Name = "DeleteAgenda")]
    public async Task<ActionResult> DeleteAgenda(
        [FromServices] IAgendasBorra casoDeUso,
        [FromRoute] string id)
    {
        // The action does not read any result from the removal. If the use case completes, the
        // response is 204, and any exception it throws propagates out of the action.
        await casoDeUso.EjecutaAsync(id);

        return NoContent();
    }

    /// <summary>
    /// The id comes from the route and the agenda from the body as separate arguments. The action
    /// never compares them with each other.
    /// </summary>
    [HttpPut("agendas/{id}", Name = "PutAgenda")]
    public async Task<ActionResult<Agenda>> PutAgenda(
        [FromServices] IAgendasActualiza casoDeUso,
        [FromRoute] string id,
        [FromBody] Agenda agendaPeticion)
    {
        var respuesta = await casoDeUso.EjecutaAsync(id,
            agendaPeticion);

        return Ok(respuesta);
    }

    /* ASISTENTES */

    [HttpGet("agendas/{id}/asistentes", Name = "GetAgendaAsistentes")]
    [FiltrosOData(AllowedQueryOptions.All,
        Permitidos = AllowedQueryOptions.Select
                   | AllowedQueryOptions.Expand)]
    public async Task<ActionResult<Contacto>> GetAgendaAsistentes(
        [FromServices] IAgendasAsistentesDameLista casoDeUso,
        [FromRoute] string id,
        ODataQueryOptions<Contacto> agendaPeticion)
    {
        var respuesta = await casoDeUso.EjecutaAsync(id,
            agendaPeticion);

        return Ok(respuesta);
    }

    /// <summary>
    /// Adds an attendee to the agenda named in the route by sending a Referencia body rather than a
    /// full Contacto.
    /// </summary>
    [HttpPost("agendas/{id}/asistentes", Name = "PostAgendaAsistente")]
    public async Task<ActionResult<Referencia>> PostAgendaAsistente(
        [FromServices] IAgendasAsistentesCrea casoDeUso,
        [FromRoute] string id,
        [FromBody] Referencia asistenteBody)
    {
        var respuesta = await casoDeUso.EjecutaAsync(id,
            asistenteBody);

        return Ok(respuesta);
    }

    [HttpDelete("agendas/{id}/asistentes/{asistenteId}", Name = "DeleteAgendaAsistente")]
    public async Task<ActionResult> DeleteAgendaAsistente(
        [FromServices] IAgendasAsistentesBorra casoDeUso,
        [FromRoute] string id,
        [FromRoute] string asistenteId)
    {
        await casoDeUso.EjecutaAsync(id, asistenteId);

        return NoContent();
    }
}
