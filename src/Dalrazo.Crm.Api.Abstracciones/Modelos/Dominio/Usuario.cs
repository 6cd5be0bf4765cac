/*
 * Stored user: contact details, an Admin flag, registration and deregistration dates, and two
 * lists of other users, one for each permission direction.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public class Usuario
{
    public string Id { get; set; } = null!;
    public string? Nombre { get; set; }
    public string? Apellido { get; set; }
    public string? Email { get; set; }
    public string? Telefono { get; set; }
    public string? Cargo { get; set; }
    public bool Admin { get; set; }
    public DateTime? FechaAlta { get; set; }
    public DateTime? FechaBaja { get; set; }
    public List<Usuario> PermiteUsuarios { get; set; } = [];
    public List<Usuario> PuedeVerUsuarios { get; set; } = [];

    /// <summary>
    /// Property form of EsBaja(), so anything that reads properties sees whether FechaBaja is set.
    /// </summary>
    public bool Baja => EsBaja();

    public bool EsBaja() => FechaBaja.HasValue;
}
