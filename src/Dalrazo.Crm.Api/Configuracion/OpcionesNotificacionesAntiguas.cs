/*
 * Holds a single TimeSpan interval for old notifications.
 */
namespace Dalrazo.Crm.Api.Configuracion;

public class OpcionesNotificacionesAntiguas
{
    public TimeSpan Intervalo { get; set; }
}
