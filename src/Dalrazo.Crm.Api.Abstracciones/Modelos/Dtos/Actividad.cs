/*
 * Transfer shape for activities: nullable ids and the owning user flattened into UsuarioNombre and
 * UsuarioApellido, unlike the abstract domain class.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class Actividad
{
    public string? Id { get; set; }
    public DateTime Fecha { get; set; }
    public string? OportunidadId { get; set; }
    public string? PerteneceAId { get; set; }
    public string? UsuarioNombre { get; set; }
    public string? UsuarioApellido { get; set; }
}
