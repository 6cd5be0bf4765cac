/*
 * Notification DTO variant with optional activity and account ids.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class NotificacionActa : Notificacion
{
    public string? ActividadId { get; set; }
    public string? CuentaId { get; set; }
}
