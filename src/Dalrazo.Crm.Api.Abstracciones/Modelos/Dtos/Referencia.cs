/*
 * Reference by id alone, used where only a related item's key travels.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class Referencia
{
    public string? Id { get; set; }
}
