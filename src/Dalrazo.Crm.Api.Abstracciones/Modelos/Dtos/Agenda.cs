/*
 * Transfer shape for calendar entries; concrete here, unlike the abstract domain Agenda.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class Agenda
{
    public string? Id { get; set; }
    public DateTime Inicio { get; set; }
    public DateTime Fin { get; set; }
    public string? OportunidadId { get; set; }
}
