using Dalrazo.Crm.Api.Abstracciones.Repositorios;

using Microsoft.Extensions.Logging;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Actividades;



namespace Dalrazo.Crm.Api.CasosDeUso.Actividades;

/// <summary>
/// Caso de uso que borra la ficha de una actividad.
/// </summary>
internal class ActividadesBorra : IActividadesBorra
{
    /// <summary>
    /// Repositorio de actividadees.
    /// </summary>
    private IRepositorioActividades _repositorio;

    /// <summary>
    /// Constructor de <see cref="ActividadesBorra"/>
    /// </summary>
    /// <param name="repositorio">Repositorio de datos de actividadees.</param>
    public ActividadesBorra(IRepositorioActividades repositorio)
    {
        _repositorio = repositorio;        
    }

    /// <summary>
    /// Método que ejecuta el caso de uso.
    /// </summary>
    /// <param name="id">Id de la actividad a borrar.</param>        
    /// <returns><see cref="Task"/></returns>
    /// <exception cref="NoExisteException">Cuando el id no se encuentra en el repositorio.</exception>
    public async Task EjecutaAsync(string id, CancellationToken cancellationToken = default)
    {
        // The repository reports a missing id with KeyNotFoundException. It becomes
        // NoExisteException, so callers get the use case's own "not found" error and not a
        // collection exception. Any other exception from DeleteAsync passes through unchanged.
        try
        {
            await _repositorio.DeleteAsync(id, cancellationToken);
        }
        catch (KeyNotFoundException)
        {
            throw new NoExisteException($"La actividad '{id}' no existe.");
        }
    }
}
