namespace Dalrazo.Crm.Api.Configuracion;

/// <summary>
/// Dias counts whole days. Intervalo is a TimeSpan, so 01:00:00 means one hour.
/// </summary>
public class OpcionesNotificaciones
{
    /// <summary>
    /// Días de anticipación para mostrar avisos
    /// </summary>
    public int Dias { get; set; }
    public TimeSpan Intervalo { get; set; }
}
