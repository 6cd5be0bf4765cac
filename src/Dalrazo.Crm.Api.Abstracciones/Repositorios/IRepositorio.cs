/*
 * Generic persistence contract: find by single or composite key, insert, update and delete, each
 * asynchronous and returning the affected entity where there is one.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Repositorios;

public interface IRepositorio<TEntidad>
    where TEntidad : class
{
    Task<TEntidad> FindAsync(object[] idValues, CancellationToken cancellationToken = default);
    Task<TEntidad> FindAsync(object id, CancellationToken cancellationToken = default);
    Task<TEntidad> InsertAsync(TEntidad entidad, CancellationToken cancellationToken = default);
    Task<TEntidad> UpdateAsync(TEntidad entidad, CancellationToken cancellationToken = default);
    Task DeleteAsync(object[] idValues, CancellationToken cancellationToken = default);

    /// <summary>
    /// Borra por clave, o la propia entidad cuando se pasa una entidad.
    /// </summary>
    Task DeleteAsync<TClave>(TClave id, CancellationToken cancellationToken = default);
}
