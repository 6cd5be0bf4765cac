using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Microsoft.Extensions.Logging;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Agendas;



namespace Dalrazo.Crm.Api.CasosDeUso.Agendas;

/// <summary>
/// Caso de uso que borra la ficha de una agenda.
/// </summary>
internal class AgendasBorra : IAgendasBorra
{
    /// <summary>
    /// Repositorio de agendaes.
    /// </summary>
    private IRepositorioAgendas _repositorio;

    /// <summary>
    /// Constructor de <see cref="AgendasBorra"/>
    /// </summary>
    /// <param name="repositorio">Repositorio de datos de agendaes.</param>
    public AgendasBorra(IRepositorioAgendas repositorio)
    {
        _repositorio = repositorio;        
    }

    /// <summary>
    /// Método que ejecuta el caso de uso.
    /// </summary>
    /// <param name="id">Id de la agenda a borrar.</param>        
    /// <returns><see cref="Task"/></returns>
    /// <exception cref="NoExisteException">Cuando el id no se encuentra en el repositorio.</exception>
    public async Task EjecutaAsync(string id, CancellationToken cancellationToken = default)
    {
        // A KeyNotFoundException from DeleteAsync is reported as NoExisteException with the id in
        // the message. Any other exception passes through unchanged.
        try
        {
        await _repositorio.DeleteAsync(id, cancellationToken);
        }
        catch(KeyNotFoundException)
        {
            throw new NoExisteException($"La agenda '{id}' no existe.");
        }
    }
}
