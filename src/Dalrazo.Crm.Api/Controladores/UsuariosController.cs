/*
 * Exposes user accounts over HTTP: single and list reads with OData options, create, update and
 * delete, and the list of a user's authorizations. Each action takes its use case from DI through
 * [FromServices] and returns its result with 200, or 204 for deletion.
 */
using AutoMapper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Usuarios;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Contextos;
using Dalrazo.OData.Atributos;

namespace Dalrazo.Crm.Api.Controladores
{
    [ApiController]
    public class UsuariosController : ODataController
    {

        /// <summary>
        /// Obtiene los datos del usuario con el Id indicado
        /// </summary>
        /// <param name="query">permite aumentar los datos del usuario incluyendo el select/expand en la query</param>
        [HttpGet("usuarios/{id}", Name = "GetUsuario")]
        [FiltrosOData(Permitidos = AllowedQueryOptions.Expand | AllowedQueryOptions.Select)]
        public  async Task<ActionResult<Usuario>> GetUsuario(
            [FromServices] IUsuarioDameFicha casoDeUso,
            [FromRoute] string id,
            ODataQueryOptions<Usuario> query)
        {
            var usuarioRecuperado = await casoDeUso.EjecutaAsync(id,query);
            return Ok(usuarioRecuperado);
        }


        /// <summary>
        /// Obtiene la lista de usuarios en el sistema
        /// </summary>
        [HttpGet("usuarios", Name = "GetUsuarios")]
        [FiltrosOData()]
        public  async Task<ActionResult<Usuario[]>> GetUsuarios(
            [FromServices] IUsuarioDameLista casoDeUso,
            ODataQueryOptions<Usuario> query)
        {
            var listaRecuperada = await casoDeUso.EjecutaAsync(query);
            return Ok(listaRecuperada);
        }


        /// <summary>
        /// Creation goes entirely through IUsuarioCrea, and the result is returned as it is with
        /// 200.
        /// </summary>
        [HttpPost("usuarios", Name = "PostUsuario")]
        public  async Task<ActionResult<Usuario>> PostUsuario(
            [FromServices] IUsuarioCrea casoDeUso,
            [FromBody] Usuario usuario)
        {
            var UsuarioCreado = await casoDeUso.EjecutaAsync(usuario);
            return Ok(UsuarioCreado);
        }

        /// <summary>
        /// UsuarioBorra, which implements IUsuarioBorra, hands the id straight to the repository,
        /// so this answers 204 whenever that call completes.
        /// </summary>
        [HttpDelete("usuarios/{id}", Name = "DeleteUsuario")]
        public  async Task<ActionResult> DeleteUsuario(
            [FromServices] IUsuarioBorra casoDeUso,
            [FromRoute] string id)
        {
            await casoDeUso.EjecutaAsync(id);
            return NoContent();
        }
        /// <summary>
        /// UsuarioActualiza, which implements IUsuarioActualiza, throws KeyNotFoundException for an
        /// unknown id and sets or clears FechaBaja from the body's Baja flag. It uses only the
        /// route id, never the body's own id.
        /// </summary>
        [HttpPut("usuarios/{id}", Name = "PutUsuario")]
        public  async Task<ActionResult<Usuario>> PutUsuario(
            [FromServices] IUsuarioActualiza casoDeUso,
            [FromRoute] string id,
            [FromBody] Usuario usuario)
        {
            var usuarioActualizado = await casoDeUso.EjecutaAsync(id, usuario);
            return Ok(usuarioActualizado);
        }
        /// <summary>
        /// Lists Autoriza rows whose UsuarioAutId equals the route id, meaning the links in which
        /// this user is the authorized side, narrowed further by any OData options.
        /// </summary>
        [HttpGet("usuarios/{id}/autorizados", Name = "GetUsuariosAutorizados")]
        [FiltrosOData()]
        public async Task<ActionResult<Autoriza[]>> GetUsuariosAutorizados(
            [FromServices] IUsuarioAutorizadosDameLista casoDeUso,
            [FromRoute] string id,
            ODataQueryOptions<Autoriza> query)
        {
            var lista = await casoDeUso.EjecutaAsync(id, query);
            return Ok(lista);
        }


    }
}
