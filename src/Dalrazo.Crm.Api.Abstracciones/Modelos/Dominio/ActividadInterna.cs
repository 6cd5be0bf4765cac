/*
 * Activity describing an internal change: a TipoCambio value, optional links by id to a contact,
 * account, reservation or another activity, and free text.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public class ActividadInterna : Actividad
{
    public TipoCambio Cambio { get; set; }
    public string? ContactoId { get; set; }
    public Contacto? Contacto { get; set; }
    public string? CuentaId { get; set; }
    public string? AgendaId { get; set; }
    public AgendaReserva? Agenda { get; set; }
    public string? ActividadId { get; set; }
    public string? Descripcion { get; set; }
}
