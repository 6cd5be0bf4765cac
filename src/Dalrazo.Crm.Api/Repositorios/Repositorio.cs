/*
 * Generic EF Core repository over ContextoCrm for any entity class. Lookups by key go through the
 * context's DbSet FindAsync. Insert, update and delete are handed to the context's own
 * InsertAsync, UpdateAsync and DeleteAsync. Deleting by key first finds the entity and throws
 * KeyNotFoundException when none exists. Single-value overloads wrap the key in an array and reuse
 * the array overloads. Typed subclasses read the shared context through Contexto to expose their
 * entity sets.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Contextos;
using Dalrazo.Extensiones;

namespace Dalrazo.Crm.Api.Repositorios;

internal partial class Repositorio<TEntidad>: IRepositorio<TEntidad>
    where TEntidad: class
{
    private readonly ContextoCrm _contexto;

    /// <summary>
    /// Gives subclasses access to the context so they can expose their own Set&lt;T&gt;()
    /// queryables.
    /// </summary>
    protected ContextoCrm Contexto => _contexto;

    public Repositorio(ContextoCrm contexto)
    {
        _contexto = contexto;
    }

    /// <summary>
    /// DbSet.FindAsync checks entities already tracked by the context before querying by primary
    /// key, and returns null when nothing matches. The order of idValues must follow the key's
    /// column order.
    /// </summary>
    public async Task<TEntidad> FindAsync(object[] idValues, CancellationToken cancellationToken = default)
    {
        return await _contexto.Set<TEntidad>().FindAsync(idValues, cancellationToken);
    }

    public Task<TEntidad> InsertAsync(TEntidad entidad, CancellationToken cancellationToken = default)
    {
        return _contexto.InsertAsync(entidad, cancellationToken);
    }

    public Task<TEntidad> UpdateAsync(TEntidad entidad, CancellationToken cancellationToken = default)
    {
        return _contexto.UpdateAsync(entidad, cancellationToken);
    }

    /// <summary>
    /// Finds the entity first, so a key with no match raises KeyNotFoundException instead of
    /// silently deleting nothing.
    /// </summary>
    public async Task DeleteAsync(object[] idValues, CancellationToken cancellationToken = default)
    {
        var entidadExistente = await FindAsync(idValues, cancellationToken);
        if (entidadExistente is null)
        {
            throw new KeyNotFoundException();
        }

        await _contexto.DeleteAsync(entidadExistente, cancellationToken);
    }

    /// <summary>
    /// Wraps one key value in a one-element array for the array overload. Composite keys must call
    /// that overload directly.
    /// </summary>
    public Task<TEntidad> FindAsync(object id, CancellationToken cancellationToken = default)
    {
        return FindAsync(new[] { id }, cancellationToken);
    }

    /// <summary>
    /// TClave is unconstrained, so this method takes either an entity or a key. For example,
    /// passing an Actividad instance to Repositorio&lt;Actividad&gt; deletes it directly, while
    /// passing a string id goes through the find-then-delete path.
    /// </summary>
    public async Task DeleteAsync<TClave>(TClave id, CancellationToken cancellationToken = default)
    {
        if (id is TEntidad entidad)
        {
            await _contexto.DeleteAsync(entidad, cancellationToken);
            return;
        }

        await DeleteAsync(new object[] { id! }, cancellationToken);
    }
}
