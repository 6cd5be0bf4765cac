/*
 * Notification variant pointing at an activity and an account by optional ids.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public class NotificacionActa : Notificacion
{
    public string? ActividadId { get; set; }
    public string? CuentaId { get; set; }
}
