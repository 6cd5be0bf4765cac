/*
 * Contact DTO; linked users travel only as id Referencia entries in Usuarios, starting empty,
 * instead of full user objects.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class Contacto
{
    public string? Id { get; set; }
    public string? Nombre { get; set; }
    public string? Apellido { get; set; }
    public string? Email { get; set; }
    public string? Telefono { get; set; }
    public string? Cargo { get; set; }
    public string? Descripcion { get; set; }
    public List<Referencia> Usuarios { get; set; } = [];
}
