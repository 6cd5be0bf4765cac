/*
 * Activity recording a stage change; the previous and the new stage, each as id and navigation,
 * are both optional.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public class ActividadCambioEtapa : Actividad
{
    public string? EtapaAnteriorId { get; set; }
    public Etapa? EtapaAnterior { get; set; }
    public string? EtapaNuevaId { get; set; }
    public Etapa? EtapaNueva { get; set; }
}
