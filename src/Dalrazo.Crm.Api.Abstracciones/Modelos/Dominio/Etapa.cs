/*
 * Stage with optional description and state text, a Protegida flag, and AnteriorId, an id string
 * with no matching navigation.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public class Etapa
{
    public string Id { get; set; } = null!;
    public string? Descripcion { get; set; }
    public bool Protegida { get; set; }
    public string? Estado { get; set; }
    public string? AnteriorId { get; set; }
}
