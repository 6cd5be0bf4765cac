/*
 * Meeting activity DTO, flattening the reservation to AgendaId and AgendaAsunto beside subject,
 * description, transcript, review flag and account.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class ActividadReunion : Actividad
{
    public string? AgendaId { get; set; }
    public string? AgendaAsunto { get; set; }
    public string? Asunto { get; set; }
    public string? Descripcion { get; set; }
    public string? Transcripcion { get; set; }
    public bool Revisada { get; set; }
    public string? CuentaId { get; set; }
}
