/*
 * Exposes opportunities and their contacts, agenda entries and activities over HTTP. Each action
 * receives its use case through [FromServices] and forwards the route ids, the request body or the
 * OData query options to EjecutaAsync. It answers 200 with the result, or 204 for deletions.
 * Routes come from the attribute templates. The single-item reads set Permitidos to Expand |
 * Select on FiltrosOData, while the list reads leave it at its default.
 */
using AutoMapper;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.OData.UriParser.Aggregation;
using Microsoft.Win32;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Usuarios;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Dalrazo.Crm.Api.Configuracion;
using Dalrazo.Crm.Api.Contextos;
using Dalrazo.OData.Atributos;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Dalrazo.Crm.Api.Controladores
{
    /// <summary>
    /// [ApiController] makes ASP.NET Core answer 400 by itself when a bound body fails validation,
    /// before the action runs.
    /// </summary>
    [ApiController]
    public class OportunidadesController : ODataController
    {
        [HttpGet("oportunidades/{id}",Name ="GetOportunidad")]
        [FiltrosOData(Permitidos = AllowedQueryOptions.Expand | AllowedQueryOptions.Select)]
        public async Task<ActionResult<Oportunidad>> Get(
            [FromServices] IOportunidadesDameFicha casoDeUso,
            [FromRoute] string id,
                    ODataQueryOptions<Oportunidad> query)
        {
            var resultado = await casoDeUso.EjecutaAsync(id, query);
            return Ok(resultado);
        }

        /// <summary>
        /// Shares the name Get with the single-item read; only their route templates, with and
        /// without {id}, tell the two apart.
        /// </summary>
        [HttpGet("oportunidades", Name = "GetOportunidades")]
        [FiltrosOData]
        public async Task<ActionResult<Oportunidad[]>> Get(
            [FromServices] IOportunidadesDameLista casoDeUso,
            ODataQueryOptions<Oportunidad> peticion)
        {
            var resultado = await casoDeUso.EjecutaAsync(peticion);
            return Ok(resultado);
        }

        [HttpPost("oportunidades", Name = "PostOportunidad")]
        public async Task<ActionResult<Oportunidad>> Post(
            [FromServices] IOportunidadesCrea casoDeUso,
                    [FromBody] Oportunidad oportunidadPeticion)
        {
            // Responds with 200 and the use case's result in the body.
            var resultado = await casoDeUso.EjecutaAsync(oportunidadPeticion);

            return Ok(resultado);
        }

        [HttpPut("oportunidades/{id}", Name = "PutOportunidad")]
        public async Task<ActionResult<Oportunidad>> Put(
            [FromServices] IOportunidadesActualiza casoDeUso,
            [FromRoute] string id,
            [FromBody] Oportunidad oportunidadPeticion)
        {
            // The route id and the body are passed separately, and the use case decides how to
            // reconcile them if they differ.
            var resultado = await casoDeUso.EjecutaAsync(id, oportunidadPeticion);
            return Ok(resultado);
        }

        [HttpDelete("oportunidades/{id}", Name = "DeleteOportunidad")]
        public async Task<ActionResult> Delete(
                    [FromServices] IOportunidadesBorra casoDeUso,
                    [FromRoute] string id)
        {
            // Any exception from the use case propagates; plain completion yields 204 with no
            // body.
            await casoDeUso.EjecutaAsync(id);
            return NoContent();
        }

        /// <summary>
        /// In ContextoCrm, opportunity contacts are the many-to-many Contactos link, stored in a
        /// join table with no inverse navigation on Contacto.
        /// </summary>
        [HttpGet("oportunidades/{id}/contactos", Name = "GetContactosOportunidad")]
        [FiltrosOData()]
        public async Task<ActionResult<Contacto[]>> GetContactosOportunidad(
            [FromServices] IOportunidadesContactosDameLista casoDeUso,
            [FromRoute] string id,
            ODataQueryOptions<Contacto> peticion)
        {
            var resultado = await casoDeUso.EjecutaAsync(id, peticion);
            return Ok(resultado);
        }


        [HttpGet("oportunidades/{id}/contactos/{contactoId}", Name = "GetContactoOportunidad")]
        [FiltrosOData(Permitidos = AllowedQueryOptions.Expand | AllowedQueryOptions.Select)]
        public async Task<ActionResult<Contacto>> GetContactoOportunidad(
            [FromServices] IOportunidadesContactosDameFicha casoDeUso,
            [FromRoute] string id,
            [FromRoute] string contactoId,
            ODataQueryOptions<Contacto> query)
        {
            // Both route ids go to the use case in route order: opportunity first, then contact.
            var resultado = await casoDeUso.EjecutaAsync(id, contactoId, query);
            return Ok(resultado);
        }
        [HttpDelete("oportunidades/{id}/contactos/{contactoId}", Name = "DeleteContactoOportunidad")]
        public async Task<ActionResult> DeleteContactoOportunidad(
            [FromServices] IOportunidadesContactosBorra casoDeUso,
            [FromRoute] string id,
            [FromRoute] string contactoId
            )
        {
            // Uses the same ids in the same order as the single-contact read and returns 204 once
            // the use case completes.
            await casoDeUso.EjecutaAsync(id, contactoId);
            return NoContent();
        }

        /// <summary>
        /// ODataIgnored keeps this action out of the OData routing conventions, so it is served as
        /// a plain attribute-routed endpoint. The body is a Referencia rather than a full Contacto.
        /// </summary>
        [HttpPost("oportunidades/{id}/contactos", Name = "PostContactoOportunidad")]
        [Microsoft.AspNetCore.OData.Routing.Attributes.ODataIgnored]
        public async Task<ActionResult<Referencia>> PostContactoOportunidad(
            [FromServices] IOportunidadesContactosCrea casoDeUso,
            [FromRoute] string id,
            [FromBody] Referencia contactoBody)
        {
            var resultado = await casoDeUso.EjecutaAsync(id, contactoBody);
            return Ok(resultado);
        }
        [HttpGet("oportunidades/{id}/agenda", Name = "GetAgendasOportunidad")]
        [FiltrosOData()]
        public async Task<ActionResult<Agenda[]>> GetAgendasOportunidad(
            [FromServices] IOportunidadesAgendasDameLista casoDeUso,
            [FromRoute] string id,
            ODataQueryOptions<Agenda> peticion)
        {
            var resultado = await casoDeUso.EjecutaAsync(id, peticion);
            return Ok(resultado);
        }
        /// <summary>
        /// In ContextoCrm, agenda entries hang off an opportunity through their OportunidadId
        /// foreign key.
        /// </summary>
        [HttpPost("oportunidades/{id}/agenda", Name = "PostAgendaOportunidad")]
        public async Task<ActionResult<Agenda>> PostAgendaOportunidad(
            [FromServices] IOportunidadesAgendasCrea casoDeUso,
            [FromRoute] string id,
            [FromBody] Agenda body)
        {
            var resultado = await casoDeUso.EjecutaAsync(id, body);
            return Ok(resultado);
        }
        /// <summary>
        /// Typed on Actividad. In ContextoCrm, activities reach their opportunity through
        /// OportunidadId and their owner through PerteneceAId.
        /// </summary>
        [HttpGet("oportunidades/{id}/actividades", Name = "GetActividadesOportunidad")]
        [FiltrosOData()]
        public async Task<ActionResult<Actividad[]>> GetActividadesOportunidad(
            [FromServices] IOportunidadesActividadesDameLista casoDeUso,
            [FromRoute] string id,
            ODataQueryOptions<Actividad> peticionQuery)
        {
            var resultado = await casoDeUso.EjecutaAsync(id, peticionQuery);
            return Ok(resultado);
        }
        [HttpPost("oportunidades/{id}/actividades", Name = "PostActividadesOportunidad")]
        public async Task<ActionResult<Actividad>> PostActividadesOportunidad(
            [FromServices] IOportunidadesActividadesCrea casoDeUso,
            [FromRoute] string id,
            [FromBody] Actividad body)
        {
            // The body is bound as Actividad and handed to the use case together with the
            // opportunity id.
            var resultado = await casoDeUso.EjecutaAsync(id, body);
            return Ok(resultado);
        }
    }
}
