/*
 * Meeting activity: optional reservation link, subject, description and transcript text, a
 * Revisada flag defaulting to false, and an optional account id.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public class ActividadReunion : Actividad
{
    public string? AgendaId { get; set; }
    public AgendaReserva? Agenda { get; set; }
    public string? Asunto { get; set; }
    public string? Descripcion { get; set; }
    public string? Transcripcion { get; set; }
    public bool Revisada { get; set; }
    public string? CuentaId { get; set; }
}
