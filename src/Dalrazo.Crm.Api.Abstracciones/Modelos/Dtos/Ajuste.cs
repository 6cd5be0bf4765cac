/*
 * Setting DTO pairing a nullable id with an AjusteValor object.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class Ajuste
{
    public string? Id { get; set; }
    public AjusteValor Valor { get; set; } = null!;
}
