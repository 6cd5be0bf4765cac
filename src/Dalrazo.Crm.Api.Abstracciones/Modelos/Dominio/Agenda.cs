/*
 * Abstract base for calendar entries: start and end times plus an optional opportunity id.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public abstract class Agenda
{
    public string Id { get; set; } = null!;
    public DateTime Inicio { get; set; }
    public DateTime Fin { get; set; }
    public string? OportunidadId { get; set; }
}
