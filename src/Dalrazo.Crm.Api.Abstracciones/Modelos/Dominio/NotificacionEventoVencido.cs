/*
 * Notification variant pointing at one agenda entry by optional id.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public class NotificacionEventoVencido : Notificacion
{
    public string? AgendaId { get; set; }
}
