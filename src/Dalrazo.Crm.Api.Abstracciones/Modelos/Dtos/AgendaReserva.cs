namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

/// <summary>
/// Reservation DTO; attendees travel as full Contacto DTOs in Asistentes, which starts empty, and
/// the owner only as PerteneceAId.
/// </summary>
public class AgendaReserva : Agenda
{
    public string? Asunto { get; set; }
    public string? Descripcion { get; set; }
    public List<Contacto> Asistentes { get; set; } = [];
    public string? PerteneceAId { get; set; }
    public string? CuentaId { get; set; }
}
