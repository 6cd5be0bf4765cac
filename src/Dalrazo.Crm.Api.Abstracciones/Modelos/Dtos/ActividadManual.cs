/*
 * Activity DTO with subject, description and an optional account id.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class ActividadManual : Actividad
{
    public string? Asunto { get; set; }
    public string? Descripcion { get; set; }
    public string? CuentaId { get; set; }
}
