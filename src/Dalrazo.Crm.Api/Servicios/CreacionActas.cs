/*
 * Periodically drafts meeting minutes with a local Ollama model. It picks meeting activities that
 * have a transcription but no description, builds a Spanish prompt from the user, the agenda entry
 * and the transcription, and streams the model's answer into the activity's description. For each
 * activity it then records a minutes notification, removes the matching expired-event notification
 * and inserts an internal activity that links back to the meeting. Each pass runs in its own
 * dependency-injection scope, and one failing pass is only traced before the next wait.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using OllamaSharp;
using OllamaSharp.Models;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Configuracion;

namespace Dalrazo.Crm.Api.Servicios;

/// <summary>
/// Hosted service that loops until the host stops, running one minutes pass per interval.
/// </summary>
public class CreacionActas : BackgroundService
{
    private readonly IServiceProvider serviceProvider;

    public CreacionActas(IServiceProvider p_serviceProvider)
    {
        serviceProvider = p_serviceProvider;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // Options are resolved once, and their Value is read on every pass for both the settings
        // and the wait interval.
        var v_opcionesCreacionActas = serviceProvider.GetRequiredService<IOptions<OpcionesCreacionActas>>();

        // Awaiting here hands control back to the host so startup is not held while the loop runs.
        await Task.Delay(1);
#pragma warning disable CA1416
        while (!stoppingToken.IsCancellationRequested)
        {
            var v_stopwatch = System.Diagnostics.Stopwatch.StartNew();

            try
            {
                // A thrown error ends only the current pass, and the loop still waits and tries
                // again.
                await GenerarActa(v_opcionesCreacionActas.Value);
            }
            catch (Exception v_e)
            {
                System.Diagnostics.Trace.WriteLine("Error al calcular el Acta: " + v_e.Message + ".");
            }

            v_stopwatch.Stop();
            System.Diagnostics.Trace.WriteLine($"Actas calculadas en {v_stopwatch.ElapsedMilliseconds} ms");

            // The wait takes the stopping token, so a shutdown cancels it and ends the loop
            // through the thrown cancellation, outside the try block.
            await Task.Delay(v_opcionesCreacionActas.Value.Intervalo, stoppingToken);
        }
#pragma warning restore CA1416
    }
    
    private async Task GenerarActa(OpcionesCreacionActas p_opcionesCreacionActas)
    {
        System.Diagnostics.Trace.WriteLine($"Crear Acta - inicio proceso");

        // Each pass gets a new scope, so repository instances live only for that pass and are
        // disposed at its end.
        using (var v_scope = serviceProvider.CreateScope())
        {
            System.Diagnostics.Trace.WriteLine($"Crear Acta - Dentro del Scope");

            var v_serviceProvider = v_scope.ServiceProvider;
            var v_repositorioActividades = v_serviceProvider.GetRequiredService<IRepositorioActividades>();
            var v_repositorioNotificaciones = v_serviceProvider.GetRequiredService<IRepositorioNotificaciones>();

            // Only unreviewed meetings with a transcription and an empty description qualify;
            // filling the description later keeps an activity from being picked again. Usuario and
            // Agenda are included because the loop reads both.
            var v_actividadesPendientes = v_repositorioActividades.Actividades.OfType<ActividadReunion>().Where(a => a.Revisada == false 
                && string.IsNullOrEmpty(a.Descripcion) 
                && string.IsNullOrEmpty(a.Transcripcion) == false
                )
            .Include(a => a.Usuario)
            .Include(a => a.Agenda);
            
            var v_apiUrl = p_opcionesCreacionActas.UrlOllama;
            // The model name is set from the options right after the client is built.
            var v_ollama = new OllamaApiClient(v_apiUrl,"");
            v_ollama.SelectedModel = p_opcionesCreacionActas.Modelo;

         
            foreach (var actividad in v_actividadesPendientes)
            {
                var v_usuarioAsistente = actividad.Usuario.Nombre + " " + actividad.Usuario.Apellido;
                // Organizer and client names are fixed text in the prompt, not taken from the
                // activity.
                var organizador = "Northwind Consultores";
                var cliente = "Bellavista Servicios";

                var v_prompt = @$"""
                    La transcripción la realiza {v_usuarioAsistente} que pertenece a {organizador}.
                    El día {actividad.Agenda.Inicio.ToShortDateString()} entre las {actividad.Agenda.Inicio.ToString("HH:mm")} y las {actividad.Agenda.Fin.ToString("HH:mm")}, ha habido una reunión entre 
                    la empresa {organizador} y {cliente}, en la que iban a tratar lo siguiente: ""{actividad.Agenda.Asunto}"".
                    Teniendo esto en cuenta, redacta un acta en español formal a partir de esta transcripción de visita sin inventar nada e incluyendo, en este orden, la fecha, 
                    la hora y duración, el lugar (si es que se especifica), y asistentes.

                    Transcripción: ""{actividad.Transcripcion}""
                    """;

                var v_contenidoActa = string.Empty;
                
                // The answer arrives as streamed tokens, which are appended in order to build the
                // full minutes text.
                await foreach (var v_answerToken in v_ollama.GenerateAsync(v_prompt))
                {
                    v_contenidoActa += v_answerToken.Response;                        
                }
                
                actividad.Descripcion = v_contenidoActa;
                actividad.Revisada = false;

                // The activity is saved before the notification and internal records are written,
                // so a later failure in this iteration still leaves the minutes stored.
                await v_repositorioActividades.UpdateAsync(actividad);
                
                // Generamos la nueva Notificación
                await GenerarNotificacionActa(v_repositorioNotificaciones, actividad);

                // Eliminamos las Notificaciones vencidas ya que están siendo generadas.
                await BorraNotificacion(v_repositorioNotificaciones, actividad);
                // The internal activity copies the meeting's owner, opportunity and agenda and
                // points to the meeting through ActividadId.
                await GeneraActaInterna(v_repositorioActividades, actividad);
            }
        }

        System.Diagnostics.Trace.WriteLine($"Crear Acta - fin proceso");
    }
    
    private static async Task GeneraActaInterna(IRepositorioActividades p_repositorioActividades, ActividadReunion p_actividad)
    {
        // Generamos el acta interna
        var v_actividadInterna = new ActividadInterna
        {
            Id = System.Guid.NewGuid().ToString(),
            Fecha = DateTime.Now,
            PerteneceAId = p_actividad.PerteneceAId,
            OportunidadId = p_actividad.OportunidadId,
            AgendaId = p_actividad.AgendaId,
            ActividadId = p_actividad.Id,
            Cambio = TipoCambio.Generada,
            Tipo = Entidad.TipoEntidad.ActividadInterna,
        };

        await p_repositorioActividades.InsertAsync(v_actividadInterna);

    }
    
    private static async Task BorraNotificacion(IRepositorioNotificaciones p_repositorioNotificaciones, ActividadReunion p_actividad)
    {
        // Only the first expired-event notification for this agenda entry is deleted; any others
        // with the same AgendaId remain.
        var v_notificacionEventoVencido = await p_repositorioNotificaciones.Notificaciones.OfType<Abstracciones.Modelos.Dominio.NotificacionEventoVencido>()
            .FirstOrDefaultAsync(n => n.AgendaId == p_actividad.AgendaId);

        if (v_notificacionEventoVencido is not null)
        {
            await p_repositorioNotificaciones.DeleteAsync(v_notificacionEventoVencido);
        } 
    }

    private static async Task GenerarNotificacionActa(IRepositorioNotificaciones p_repositorioNotificaciones, ActividadReunion p_actividad)
    {
        // Truncar los 154 primeros caracteres si es más largo
        string v_asunto = p_actividad.Agenda.Asunto.Length > 154
            ? p_actividad.Agenda.Asunto.Substring(0, 154) + "..."
            : p_actividad.Agenda.Asunto;
        
        // The notification goes to the user who attended the meeting. A 200-character subject
        // becomes its first 154 characters plus "...", 157 in all.
        var notificacion = new NotificacionActa
        {
            Id = System.Guid.NewGuid().ToString(),
            PerteneceAId = p_actividad.Usuario.Id,
            ActividadId = p_actividad.Id,
            Fecha = DateTime.Now,
            Descripcion = $"Generada acta del evento {v_asunto} del *{p_actividad.Agenda.Inicio}*.",
            OportunidadId = p_actividad.OportunidadId,
            CuentaId = p_actividad.CuentaId
        };

        await p_repositorioNotificaciones.InsertAsync(notificacion);
    }
}
