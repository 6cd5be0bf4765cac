/*
 * Internal-activity DTO that flattens contact name, surname and agenda subject beside their ids,
 * and declares Tipo itself because the DTO base has no such field.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class ActividadInterna : Actividad
{
    public TipoCambio Cambio { get; set; }
    public Entidad.TipoEntidad Tipo { get; set; }
    public string? ContactoId { get; set; }
    public string? ContactoNombre { get; set; }
    public string? ContactoApellido { get; set; }
    public string? CuentaId { get; set; }
    public string? AgendaId { get; set; }
    public string? AgendaAsunto { get; set; }
    public string? ActividadId { get; set; }
    public string? Descripcion { get; set; }
}
