/*
 * Stored opportunity with descriptive fields, an optional stage, an owning user, and related
 * accounts, contacts, agenda entries and activities, each list starting empty.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public class Oportunidad
{
    public string Id { get; set; } = null!;
    public string? Titulo { get; set; }
    public string? Descripcion { get; set; }
    public DateOnly Fecha { get; set; }
    public decimal? ValorEconomico { get; set; }
    public string? EtapaId { get; set; }
    public Etapa? Etapa { get; set; }
    public DateOnly? UltimaActividad { get; set; }
    public DateTime? FechaBaja { get; set; }
    public Usuario De { get; set; } = null!;
    public List<Cuenta> Cuentas { get; set; } = [];
    public List<Contacto> Contactos { get; set; } = [];
    public List<Agenda> Agenda { get; set; } = [];
    public List<Actividad> Actividades { get; set; } = [];

    /// <summary>
    /// True whenever FechaBaja holds any value, past or future; the date itself is not compared.
    /// </summary>
    public bool EsBaja() => FechaBaja.HasValue;
}
