/*
 * Directed link between two users, each given both as an id and as a navigation property.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public class Autoriza
{
    public string UsuarioId { get; set; } = null!;
    public Usuario Usuario { get; set; } = null!;
    public string UsuarioAutId { get; set; } = null!;
    public Usuario UsuarioAut { get; set; } = null!;
}
