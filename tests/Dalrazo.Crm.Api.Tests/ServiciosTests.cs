/*
 * Runs the background services inside a host whose passes repeat every second, then observes their
 * effects through the HTTP API. Each test creates and disposes its own Anfitrion.
 * ConPasadasRapidas sets the three services' intervals, a seven-day window for overdue event
 * notices, and the Ollama URL used for acta generation. Tests either poll with Anfitrion.Espera
 * until an effect shows, or wait a fixed time to prove something did not happen twice.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Ollama;

namespace Dalrazo.Crm.Api.Tests;

/// <summary>
/// Los servicios en segundo plano, con pasadas de un segundo.
/// </summary>
public class ServiciosTests
{
    /// <summary>
    /// If no URL is given, acta generation points to a fixed loopback address, so only the acta
    /// test supplies a live server.
    /// </summary>
    private static Anfitrion ConPasadasRapidas(string? urlOllama = null) => new()
    {
        Ajustes =
        {
            ["GeneracionActas:UrlOllama"] = urlOllama ?? "http://127.0.0.1:9",
            ["GeneracionActas:Intervalo"] = "00:00:01",
            ["NotificacionEventoVencido:Dias"] = "7",
            ["NotificacionEventoVencido:Intervalo"] = "00:00:01",
            ["NotificacionAntiguaBorra:Intervalo"] = "00:00:01",
        }
    };

    /// <summary>
    /// Builds an overdue-event notice owned by the admin. The agenda id may be null when no agenda
    /// is involved.
    /// </summary>
    private static NotificacionEventoVencido Vencida(string? agendaId, DateTime fecha) => new()
    {
        Id = Guid.NewGuid().ToString(),
        Descripcion = "Vencido",
        Fecha = fecha,
        PerteneceAId = Anfitrion.AdminId,
        AgendaId = agendaId,
    };

    [Fact]
    public async Task CreacionActas_RedactaElActaConOllamaNotificaYAnotaLaGeneracion()
    {
        // Listening on port 0 lets the system pick a free port. The actual address is read from
        // Urls after StartAsync and passed to the host.
        await using var ollama = ServidorOllama.Crea(["--urls", "http://127.0.0.1:0"]);
        await ollama.StartAsync();
        await using var anfitrion = ConPasadasRapidas(ollama.Urls.First());
        var cliente = anfitrion.Cliente();
        var agenda = (await cliente.PostJson("/agendas", AgendasTests.Cuerpo("Presupuesto de obra", fin: DateTime.UtcNow.AddDays(-30)))).Texto("id");
        await anfitrion.Inserta(Vencida(agenda, DateTime.Now));
        var reunion = ActividadesTests.Reunion(null, "Visita");
        reunion["agendaId"] = agenda;

        var id = (await cliente.PostJson("/actividades", reunion)).Texto("id");
        // Polls until the generated acta fills the reunion's descripcion.
        await Anfitrion.Espera(async () => (await cliente.GetJson($"/actividades/{id}")).Opcional("descripcion") is not null);

        var acta = (await cliente.GetJson($"/actividades/{id}")).Texto("descripcion");
        Assert.StartsWith("Acta de la reunión del ", acta);
        // The asunto in the acta text comes from the agenda attached to the reunion through
        // agendaId.
        Assert.EndsWith("Asunto: Presupuesto de obra. Resumen: Hablamos del presupuesto", acta);
        var notificaciones = (await cliente.GetJson("/notificaciones")).Valores();
        Assert.Equal(id, Assert.Single(notificaciones).Texto("actividadId"));
        Assert.Contains((await cliente.GetJson("/actividades")).Valores(), a => a.Opcional("cambio") == "Generada" && a.Opcional("actividadId") == id);
    }

    [Fact]
    public async Task NotificacionEventoVencido_AvisaUnaVezDeCadaReservaTerminadaEnLosUltimosDias()
    {
        await using var anfitrion = ConPasadasRapidas();
        var cliente = anfitrion.Cliente();
        // Of the three bookings, only the one that ended an hour ago falls within the seven-day
        // window. The one that ended ten days ago is outside it, and the one ending tomorrow has
        // not ended yet.
        var terminada = (await cliente.PostJson("/agendas", AgendasTests.Cuerpo("Terminada", fin: DateTime.Now.AddHours(-1)))).Texto("id");
        await cliente.PostJson("/agendas", AgendasTests.Cuerpo("Antigua", fin: DateTime.Now.AddDays(-10)));
        await cliente.PostJson("/agendas", AgendasTests.Cuerpo("Futura", fin: DateTime.Now.AddDays(1)));

        await Anfitrion.Espera(async () => (await cliente.GetJson("/notificaciones")).Valores().Length > 0);
        // After the first notice appears, waiting 2.5 s lets at least two more one-second passes
        // run. A repeated notice would then make Assert.Single fail.
        await Task.Delay(2500);

        Assert.Equal(terminada, Assert.Single((await cliente.GetJson("/notificaciones")).Valores()).Texto("agendaId"));
    }

    [Fact]
    public async Task NotificacionAntigua_BorraLosAvisosDeMasDeLosDiasYDejaLosRecientes()
    {
        await using var anfitrion = ConPasadasRapidas();
        var cliente = anfitrion.Cliente();
        // Dated eight and six days back, these two bracket the seven-day window. Only the older
        // one should be cleaned up.
        var antigua = Vencida(null, DateTime.Now.AddDays(-8));
        var reciente = Vencida(null, DateTime.Now.AddDays(-6));
        await anfitrion.Inserta(antigua);
        await anfitrion.Inserta(reciente);

        await Anfitrion.Espera(async () => (await cliente.GetJson("/notificaciones")).Valores().All(n => n.Texto("id") != antigua.Id));

        Assert.Equal(reciente.Id, Assert.Single((await cliente.GetJson("/notificaciones")).Valores()).Texto("id"));
    }

    [Fact]
    public async Task SeederBaseDeDatos_SiembraElAjusteYUnSegundoArranqueSobreLaMismaBaseSirve()
    {
        // ConservaBd keeps the first host's database after disposal, and the second host opens
        // that same Bd. The check is that a second seeding leaves exactly the two stages and the
        // setting's mesesActividad value of 6.
        const string Ajuste = "/ajustes/4092EDD3-07AA-44F6-A881-F753F2F2854A";
        var primero = new Anfitrion { ConservaBd = true };
        await Anfitrion.Espera(async () => (await primero.Cliente().GetAsync(Ajuste)).IsSuccessStatusCode);
        await primero.DisposeAsync();

        await using var segundo = new Anfitrion { Bd = primero.Bd };
        var cliente = segundo.Cliente();
        await Task.Delay(1000);

        Assert.Equal(2, (await cliente.GetJson("/etapas")).Valores().Length);
        Assert.Equal(6, (await cliente.GetJson(Ajuste)).GetProperty("valor").GetProperty("mesesActividad").GetInt32());
    }
}
