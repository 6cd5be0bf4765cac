/*
 * Abstract base for notifications: text, date, optional opportunity id, and the owning user as
 * both id and navigation.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public abstract class Notificacion
{
    public string Id { get; set; } = null!;
    public string? Descripcion { get; set; }
    public DateTime Fecha { get; set; }
    public string? OportunidadId { get; set; }
    public string PerteneceAId { get; set; } = null!;
    public Usuario Usuario { get; set; } = null!;
}
