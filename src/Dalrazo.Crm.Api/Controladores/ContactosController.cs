/*
 * Maps create, read, update and delete endpoints for contacts onto use-case interfaces taken from
 * dependency injection in each action. Both reads take an ODataQueryOptions<Contacto> built from
 * the query string. The list allows the full FiltrosOData set, while the single read also sets
 * Permitidos to Select | Expand. Create and update return 200 with the use case's result, and
 * delete returns 204.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Contactos;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.OData.Atributos;

namespace Dalrazo.Crm.Api.Controladores;

[ApiController]
public class ContactosController : ODataController
{
    [HttpGet("contactos/{id}", Name = "GetContacto")]
    [FiltrosOData(AllowedQueryOptions.All,
        Permitidos = AllowedQueryOptions.Select
                   | AllowedQueryOptions.Expand)]
    public async Task<ActionResult<Contacto>> Get(
        [FromServices] IContactosDameFicha casoDeUso,
        [FromRoute] string id, 
        ODataQueryOptions<Contacto> query)
    {
        var respuesta = await casoDeUso.EjecutaAsync(id,
            query);

        return Ok(respuesta);
    }

    /// <summary>
    /// This overloads the single-item Get by parameter list. Routing picks between the two by
    /// template, contactos versus contactos/{id}, not by C# overload resolution.
    /// </summary>
    [HttpGet("contactos", Name = "GetContactos")]
    [FiltrosOData(AllowedQueryOptions.All)]
    public async Task<ActionResult<Contacto[]>> Get(
        [FromServices] IContactosDameLista casoDeUso,
        ODataQueryOptions<Contacto> query)
    {
        var respuesta = await casoDeUso.EjecutaAsync(query);

        return Ok(respuesta);
    }

    [HttpPost("contactos", Name = "PostContacto")]
    public async Task<ActionResult<Contacto>> Post(
        [FromServices] IContactosCrea casoDeUso,
        [FromBody] Contacto contactoPeticion)
    {
        var respuesta = await casoDeUso.EjecutaAsync(contactoPeticion);

        return Ok(respuesta);
    }

    [HttpDelete("contactos/{id}", Name = "DeleteContacto")]
    public async Task<ActionResult> Delete(
        [FromServices] IContactosBorra casoDeUso,
        [FromRoute] string id)
    {
        await casoDeUso.EjecutaAsync(id);

        return NoContent();
    }

    /// <summary>
    /// Update is a PUT that takes the full Contacto body, and the route id arrives as a separate
    /// argument.
    /// </summary>
    [HttpPut("contactos/{id}", Name = "PutContacto")]
    public async Task<ActionResult<Contacto>> Put(
        [FromServices] IContactosActualiza casoDeUso,
        [FromRoute] string id,
        [FromBody] Contacto contactoPeticion)
    {
        var respuesta = await casoDeUso.EjecutaAsync(id,
            contactoPeticion);

        return Ok(respuesta);
    }
}
