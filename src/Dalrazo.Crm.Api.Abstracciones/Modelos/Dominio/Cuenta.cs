/*
 * Stored account: a string id and optional name, tax id, phone, email, web, sector and remark
 * fields.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public class Cuenta
{
    public string Id { get; set; } = null!;
    public string? Nombre { get; set; }
    public string? Cif { get; set; }
    public string? Telefono { get; set; }
    public string? Email { get; set; }
    public string? Web { get; set; }
    public string? Sector { get; set; }
    public string? Observacion { get; set; }
}
