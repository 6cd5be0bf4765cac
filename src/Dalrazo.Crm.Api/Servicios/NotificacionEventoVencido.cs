/*
 * A hosted background service that periodically creates notifications for agenda reservations that
 * ended recently and have no such notification yet. ExecuteAsync loops until the stopping token is
 * cancelled: it runs one pass, logs failures and elapsed time through Trace, then waits the
 * configured interval. Each pass opens its own scope, reads reservations and existing
 * expired-event notifications from the repositories, and inserts one notification per matching
 * reservation.
 */
namespace Dalrazo.Crm.Api.Servicios;

using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Abstracciones.Modelos.Dominio;
using Abstracciones.Repositorios;
using Configuracion;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;

public class NotificacionEventoVencido(IServiceProvider p_serviceProvider) : BackgroundService
{
    private readonly IServiceProvider serviceProvider = p_serviceProvider;
    
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        var v_opcionesNotificaciones = serviceProvider.GetRequiredService<IOptions<OpcionesNotificaciones>>();
        
        // Awaiting here hands control back to the host, so startup is not held up by the first
        // pass.
        await Task.Delay(1);
        while (true)
        {
            if (stoppingToken.IsCancellationRequested)
            {
                break;
            }

            Stopwatch v_stopwatch = Stopwatch.StartNew();

            try
            {
                // Any exception from a pass is caught and logged, so a failed pass does not end
                // the loop; the next pass runs after the interval.
                await GenerarNotificacionEventoVencido(v_opcionesNotificaciones.Value);
            }
            catch (Exception e)
            {
                Trace.WriteLine($"Error al calcular la notificación: {e.Message}.");
            }

            v_stopwatch.Stop();

            Trace.WriteLine($"Noficicaciones calculadas en {v_stopwatch.ElapsedMilliseconds} ms");

            // On shutdown this delay throws when the token is cancelled, which ends ExecuteAsync.
            await Task.Delay(v_opcionesNotificaciones.Value.Intervalo, stoppingToken);
        }
    }

    private async Task GenerarNotificacionEventoVencido(OpcionesNotificaciones p_opcionesNotificaciones)
    {
        Trace.WriteLine($"Evento Vencido - inicio proceso {p_opcionesNotificaciones.Dias} ");                    
        //Obtengo el repo -> para hacer las consultas
        using var v_scope = serviceProvider.CreateScope();
        // A new scope per pass means the scoped repositories are released at the end of each pass.
        var v_serviceProvider = v_scope.ServiceProvider;
        var v_repoAgenda = v_serviceProvider.GetRequiredService<IRepositorioAgendas>();
        var v_repo = v_serviceProvider.GetRequiredService<IRepositorioNotificaciones>();
    
        var v_agenda = v_repoAgenda.Agenda
                            .OfType<AgendaReserva>();
        var v_notificacionesEventoVencido = v_repo.Notificaciones.OfType<Abstracciones.Modelos.Dominio.NotificacionEventoVencido>();
        
        // Example: with Dias = 3 at noon on the 10th, only reservations ending after noon on the
        // 7th and before now qualify. Both bounds are exclusive. Reservations whose Id already
        // appears as an AgendaId in a notification are skipped, so each reservation is notified at
        // most once.
        var v_agendaVencidos = v_agenda
                        .Where(agenda => agenda.Fin > DateTime.Now.AddDays(-(p_opcionesNotificaciones.Dias)) 
                                        && agenda.Fin < DateTime.Now
                                        && !(v_notificacionesEventoVencido.Any(n => n.AgendaId == agenda.Id))
                                        )
                        .ToList();
    
      // The matches are loaded into a list before any inserts run.
      foreach (AgendaReserva evento in v_agendaVencidos)
      {
        Abstracciones.Modelos.Dominio.NotificacionEventoVencido v_notificacion = new Abstracciones.Modelos.Dominio.NotificacionEventoVencido()
          {
            Id = Guid.NewGuid().ToString(),
            Descripcion = $"La evento '{evento.Asunto}' ha vencido. " +
                  $"Recuerda registrar el acta.",
            Fecha = DateTime.Now,
            PerteneceAId = evento.PerteneceAId,
            Usuario = evento.Usuario,
            AgendaId = evento.Id,
            OportunidadId = evento.OportunidadId
          };
          await v_repo.InsertAsync(v_notificacion);
      }
    
    }
}
