/*
 * Stored contact: an id, optional personal fields, and De, the users it is linked to, starting as
 * an empty list.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public class Contacto
{
    public string Id { get; set; } = null!;
    public string? Nombre { get; set; }
    public string? Apellido { get; set; }
    public string? Email { get; set; }
    public string? Telefono { get; set; }
    public string? Cargo { get; set; }
    public string? Descripcion { get; set; }
    public List<Usuario> De { get; set; } = [];
}
