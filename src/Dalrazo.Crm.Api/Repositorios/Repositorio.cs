using Dalrazo.Crm.Api.Contextos;
using Dalrazo.Extensiones;

namespace Dalrazo.Crm.Api.Repositorios;

internal partial class Repositorio<TEntidad>
{
    private readonly ContextoCrm _contexto;

    public Task<TEntidad> FindAsync(object id, CancellationToken cancellationToken = default)
    {
        return FindAsync(new[] { id }, cancellationToken);
    }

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
