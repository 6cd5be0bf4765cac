/*
 * Periodically deletes expired-event notifications older than a configured number of days. Each
 * pass opens its own scope, loads all such notifications dated before the cutoff and deletes them
 * one by one by Id. Errors are traced and the loop waits for the configured interval before the
 * next pass.
 */
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Configuracion;

namespace Dalrazo.Crm.Api.Servicios;

public class NotificacionAntigua : BackgroundService
{
    private readonly IServiceProvider serviceProvider;

    public NotificacionAntigua(IServiceProvider p_serviceProvider)
    {
        serviceProvider = p_serviceProvider;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // Two option sets are used: the age limit in days comes from one and the wait interval
        // from the other.
        var v_opcionesNotificaciones = serviceProvider.GetRequiredService<IOptions<OpcionesNotificaciones>>();
        var v_opcionesNotificacionesAntiguas = serviceProvider.GetRequiredService<IOptions<OpcionesNotificacionesAntiguas>>();
        
        // Awaiting here lets host startup continue before the loop begins.
        await Task.Delay(1);
        while (!stoppingToken.IsCancellationRequested)
        {
            var v_stopwatch = System.Diagnostics.Stopwatch.StartNew();

            try
            {
                await EliminaNotificacionAntiguas(v_opcionesNotificaciones.Value, v_opcionesNotificacionesAntiguas.Value);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Error al calcular la notificación: " + e.Message + ".");
            }

            v_stopwatch.Stop();
            System.Diagnostics.Trace.WriteLine($"Noficicaciones calculadas en {v_stopwatch.ElapsedMilliseconds} ms");
            // The stopping token ends the wait on shutdown, which exits the loop.
            await Task.Delay(v_opcionesNotificacionesAntiguas.Value.Intervalo, stoppingToken);
        }
    }
    
    private async Task EliminaNotificacionAntiguas(OpcionesNotificaciones p_opcionesNotificaciones, OpcionesNotificacionesAntiguas p_opcionesNotificacionAntiguas)
    {
        System.Diagnostics.Trace.WriteLine($"Revisar Notificación Antigua - inicio proceso {p_opcionesNotificaciones.Dias} ");

        using (var v_scope = serviceProvider.CreateScope())
        {    
            var v_serviceProvider = v_scope.ServiceProvider;

            var v_repositorioNotificaciones = v_serviceProvider.GetRequiredService<IRepositorioNotificaciones>();
            // The cutoff is computed at query time: with Dias = 30, anything dated earlier than 30
            // days before now is selected.
            var v_notificacionesAntiguas = v_repositorioNotificaciones.Notificaciones.OfType<Abstracciones.Modelos.Dominio.NotificacionEventoVencido>()
                    .Where(n => n.Fecha < DateTime.Now.AddDays(-p_opcionesNotificaciones.Dias))
                .ToList();

            foreach(var v_notificacion in v_notificacionesAntiguas)
                await v_repositorioNotificaciones.DeleteAsync<string>(v_notificacion.Id);
        }
    }
}
