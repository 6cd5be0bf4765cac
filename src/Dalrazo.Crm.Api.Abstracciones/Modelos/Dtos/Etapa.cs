/*
 * Stage DTO matching the domain stage field for field, with a nullable Id.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class Etapa
{
    public string? Id { get; set; }
    public string? Descripcion { get; set; }
    public bool Protegida { get; set; }
    public string? Estado { get; set; }
    public string? AnteriorId { get; set; }
}
