using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.DependencyInjection;

using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;

/// Seeder base de datos
/// Dado que seedear una base de datos puede llegar a ser lento,
/// y no es necesario que se haga en el arranque de la API, se hace
/// en background, para no bloquear el arranque de la API.
/// De esta forma, la API puede arrancar rápidamente y responder a
/// las peticiones, mientras se seedea la base de datos en segundo plano. 
namespace Dalrazo.Crm.Api.Seeders;
public class SeederBaseDeDatos: BackgroundService
{
    /// ServiceProvider para crear un scope y obtener el repositorio
    /// que se usará para seedear la base de datos. Esto es necesario
    /// porque el repositorio es un servicio que tiene su ciclo de vida
    /// asociado a un scope, por lo que no puede ser inyectado directamente
    /// en el constructor de esta clase.
    private readonly IServiceProvider _serviceProvider;

    public SeederBaseDeDatos(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }
    protected override async Task ExecuteAsync(CancellationToken cancellationToken)
    {
        // Crea un scope para obtener el repositorio
        using var scope = _serviceProvider.CreateScope();
        // Resolved from the scope above, which is disposed when ExecuteAsync finishes.
        var repositorioAjustes = scope.ServiceProvider.GetRequiredService<IRepositorioAjustes>();

        // Inserta el ajuste con los meses de actividad
        var ajuste = new Ajuste
        {
            Id = "4092EDD3-07AA-44F6-A881-F753F2F2854A",
            Valor = new ValorAjuste
            {
                MesesActividad = 6
            }
        };

        // Inserted only when the fixed id is absent. Restarts never duplicate the row or overwrite
        // a value edited later; six months is only the initial value.
        if (await repositorioAjustes.FindAsync(ajuste.Id, cancellationToken) is null)
            await repositorioAjustes.InsertAsync(ajuste, cancellationToken);
    }
}
