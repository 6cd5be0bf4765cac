/*
 * Abstract base for stored activities: date, optional opportunity, owning user as id plus
 * navigation, and an Entidad.TipoEntidad tag.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public abstract class Actividad
{
    public string Id { get; set; } = null!;
    public DateTime Fecha { get; set; }
    public string? OportunidadId { get; set; }
    public string PerteneceAId { get; set; } = null!;
    public Usuario Usuario { get; set; } = null!;
    public Entidad.TipoEntidad Tipo { get; set; }
}
