/*
 * Item with an id and a TipoEntidad tag; the nested enum also types Actividad.Tipo and the
 * internal-activity DTO's Tipo.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public class Entidad
{
    public string Id { get; set; } = null!;
    public TipoEntidad Tipo { get; set; }

    public enum TipoEntidad
    {
        ActividadInterna,
        ActividadMetadatos,
        ActividadCambioEtapa,
        ActividadAgenda,
        ActividadTentativa,
        ActividadWhatsApp,
        Email
    }
}
