/*
 * Notification DTO base; the owner fields of the domain class are not carried.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class Notificacion
{
    public string? Id { get; set; }
    public string? Descripcion { get; set; }
    public DateTime Fecha { get; set; }
    public string? OportunidadId { get; set; }
}
