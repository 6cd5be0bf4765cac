/*
 * A setting identified by a string id whose value is a ValorAjuste object.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public class Ajuste
{
    public string Id { get; set; } = null!;
    public ValorAjuste Valor { get; set; } = null!;
}
