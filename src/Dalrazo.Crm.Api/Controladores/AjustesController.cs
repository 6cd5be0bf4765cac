/*
 * Serves reading and updating a settings record by id, with no create or delete endpoint. Each
 * action forwards its inputs to a use case injected for that request and answers 200 with whatever
 * the use case returns.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Ajustes;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.OData.Atributos;

namespace Dalrazo.Crm.Api.Controladores;

[ApiController]
public class AjustesController : ODataController
{
    [HttpGet("ajustes/{id}", Name = "Get")]
    [FiltrosOData(AllowedQueryOptions.All,
        Permitidos = AllowedQueryOptions.Select
                   | AllowedQueryOptions.Expand)]
    public async Task<ActionResult<Ajuste>> Get(
        [FromServices] IAjustesDameFicha casoDeUso,
        [FromRoute] string id,
        ODataQueryOptions<Ajuste> query)
    {
        var respuesta = await casoDeUso.EjecutaAsync(id,
            query);

        return Ok(respuesta);
    }

    /// <summary>
    /// The route id and the ajuste body are forwarded together without being checked against each
    /// other.
    /// </summary>
    [HttpPut("ajustes/{id}", Name = "Put")]
    public async Task<ActionResult<Contacto>> Put(
        [FromServices] IAjustesActualiza casoDeUso,
        [FromRoute] string id,
        [FromBody] Ajuste ajuste)
    {
        var respuesta = await casoDeUso.EjecutaAsync(id, ajuste);

        return Ok(respuesta);
    }
}
