/*
 * Handles stage endpoints by passing each request to an injected use case and wrapping its result.
 * Reads, create and update answer 200 with the result, and delete answers 204. Updates arrive as
 * PATCH rather than PUT. The list endpoint declares only AllowedQueryOptions.Filter in
 * FiltrosOData.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Etapas;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.OData.Atributos;

namespace Dalrazo.Crm.Api.Controladores;

[ApiController]
public class EtapasController : ODataController
{
    [HttpGet("etapas/{id}", Name = "GetEtapa")]
    [FiltrosOData(AllowedQueryOptions.All,
        Permitidos = AllowedQueryOptions.Select
                   | AllowedQueryOptions.Expand)]
    public async Task<ActionResult<Etapa>> Get(
        [FromServices] IEtapasDameFicha casoDeUso,
        [FromRoute] string id,
        ODataQueryOptions<Etapa> etapaPeticion)
    {
        var respuesta = await casoDeUso.EjecutaAsync(id,
            etapaPeticion);

        return Ok(respuesta);
    }

    /// <summary>
    /// The list read passes only AllowedQueryOptions.Filter to FiltrosOData. The single read passes
    /// All together with Permitidos Select | Expand.
    /// </summary>
    [HttpGet("etapas", Name = "GetEtapas")]
    [FiltrosOData(AllowedQueryOptions.Filter)]
    public async Task<ActionResult<Etapa[]>> Get(
        [FromServices] IEtapasDameLista casoDeUso,
        ODataQueryOptions<Etapa> etapaPeticion)
    {
        var respuesta = await casoDeUso.EjecutaAsync(etapaPeticion);

        return Ok(respuesta);
    }

    [HttpPost("etapas", Name = "PostEtapas")]
    public async Task<ActionResult<Etapa>> Post(
        [FromServices] IEtapasCrea casoDeUso,
        [FromBody] Etapa etapaPeticion)
    {
        var respuesta = await casoDeUso.EjecutaAsync(etapaPeticion);

        return Ok(respuesta);
    }

    [HttpDelete("etapas/{id}", Name = "DeleteEtapa")]
    public async Task<ActionResult> Delete(
        [FromServices] IEtapasBorra casoDeUso,
        [FromRoute] string id)
    {
        await casoDeUso.EjecutaAsync(id);

        return NoContent();
    }

    /// <summary>
    /// The route is bound as PATCH, yet the whole Etapa is read from the body. The action forwards
    /// the deserialized object as it is, together with the route id.
    /// </summary>
    [HttpPatch("etapas/{id}", Name = "PatchEtapa")]
    public async Task<ActionResult<Etapa>> Patch(
        [FromServices] IEtapasActualiza casoDeUso,
        [FromRoute] string id,
        [FromBody] Etapa etapaPeticion)
    {
        var respuesta = await casoDeUso.EjecutaAsync(id, etapaPeticion);

        return Ok(respuesta);
    }
}
