/*
 * Stage-change activity DTO carrying each stage's id alongside its description instead of a nested
 * stage object.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class ActividadCambioEtapa : Actividad
{
    public string? EtapaAnteriorId { get; set; }
    public string? EtapaAnteriorDescripcion { get; set; }
    public string? EtapaNuevaId { get; set; }
    public string? EtapaNuevaDescripcion { get; set; }
}
