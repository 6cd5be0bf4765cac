/*
 * User-permission link DTO carrying both user ids and their display names flattened.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class Autoriza
{
    public string? UsuarioId { get; set; }
    public string? AutorizaNombre { get; set; }
    public string? UsuarioAutId { get; set; }
    public string? AutorizadoNombre { get; set; }
}
