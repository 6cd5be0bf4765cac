/*
 * User DTO with contact fields, flags and permission links as id-only Referencia lists; it has
 * FechaAlta but no FechaBaja.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class Usuario
{
    public string? Id { get; set; }
    public string? Nombre { get; set; }
    public string? Apellido { get; set; }
    public string? Email { get; set; }
    public string? Telefono { get; set; }
    public string? Cargo { get; set; }
    public bool Admin { get; set; }
    /// <summary>
    /// EsBaja and Baja are both plain settable flags here, independent of each other.
    /// </summary>
    public bool EsBaja { get; set; }
    public bool Baja { get; set; }
    public DateTime? FechaAlta { get; set; }
    public List<Referencia> PermiteUsuarios { get; set; } = [];
    public List<Referencia> PuedeVerUsuarios { get; set; } = [];
}
