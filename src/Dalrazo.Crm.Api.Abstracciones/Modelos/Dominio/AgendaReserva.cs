/*
 * Concrete calendar reservation adding subject, description, attendee contacts starting empty, the
 * owning user as id and navigation, and an optional account.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public class AgendaReserva : Agenda
{
    public string? Asunto { get; set; }
    public string? Descripcion { get; set; }
    public List<Contacto> Contactos { get; set; } = [];
    public string PerteneceAId { get; set; } = null!;
    public Usuario Usuario { get; set; } = null!;
    public string? CuentaId { get; set; }
}
