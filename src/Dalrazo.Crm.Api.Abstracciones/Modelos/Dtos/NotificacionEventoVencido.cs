/*
 * Notification DTO variant with one optional agenda entry id.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class NotificacionEventoVencido : Notificacion
{
    public string? AgendaId { get; set; }
}
