/*
 * DbContext helpers that stage one entity change and save at once. Each method adds, updates or
 * removes the given entity and then awaits SaveChangesAsync, so every call commits on its own and
 * also flushes any other changes the context was already tracking.
 */
using Microsoft.EntityFrameworkCore;

namespace Dalrazo.Extensiones;

public static class ExtensionesContexto
{
    public static async Task<TEntidad> InsertAsync<TEntidad>(this DbContext contexto, TEntidad entidad, CancellationToken cancellationToken = default)
        where TEntidad : class
    {
        contexto.Add(entidad);
        await contexto.SaveChangesAsync(cancellationToken);
        // Returns the instance that was passed in; after saving it carries store-generated values
        // such as a generated key.
        return entidad;
    }

    public static async Task<TEntidad> UpdateAsync<TEntidad>(this DbContext contexto, TEntidad entidad, CancellationToken cancellationToken = default)
        where TEntidad : class
    {
        // Update starts tracking the whole reachable graph for saving, so every property is
        // written, not only the changed ones.
        contexto.Update(entidad);
        await contexto.SaveChangesAsync(cancellationToken);
        return entidad;
    }

    public static async Task DeleteAsync<TEntidad>(this DbContext contexto, TEntidad entidad, CancellationToken cancellationToken = default)
        where TEntidad : class
    {
        // Remove on an untracked entity attaches it first, so the delete is sent by key when
        // saving.
        contexto.Remove(entidad);
        await contexto.SaveChangesAsync(cancellationToken);
    }
}
