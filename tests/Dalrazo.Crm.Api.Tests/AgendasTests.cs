/*
 * Integration tests for /agendas, all run as the fixture's admin user: reservations are created,
 * listed, fetched, updated and deleted, and given attendees. Every body carries the AgendaReserva
 * OData type, so the API builds that derived kind of agenda entry.
 */
using System.Net;
using System.Net.Http.Json;

namespace Dalrazo.Crm.Api.Tests;

public class AgendasTests(Anfitrion anfitrion) : IClassFixture<Anfitrion>
{
    public const string Reserva = "#Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos.AgendaReserva";
    private readonly HttpClient _cliente = anfitrion.Cliente();

    /// <summary>
    /// Builds a one-hour reservation that ends at fin, or one day from now when fin is null; for
    /// example, fin 10:00 gives inicio 09:00.
    /// </summary>
    public static Dictionary<string, object?> Cuerpo(string asunto, string? oportunidadId = null, DateTime? fin = null) => new()
    {
        ["@odata.type"] = Reserva,
        ["inicio"] = (fin ?? DateTime.UtcNow.AddDays(1)).AddHours(-1),
        ["fin"] = fin ?? DateTime.UtcNow.AddDays(1),
        ["asunto"] = asunto,
        ["oportunidadId"] = oportunidadId,
    };

    private async Task<string> Crea(string asunto, string? oportunidadId = null) =>
        (await _cliente.PostJson("/agendas", Cuerpo(asunto, oportunidadId))).Texto("id");

    [Fact]
    public async Task DameListaYDameFicha_DevuelvenLasReservas()
    {
        var visita = await Crea("Visita");
        var demo = await Crea("Demo");

        var lista = (await _cliente.GetJson("/agendas")).Valores();
        var ficha = await _cliente.GetJson($"/agendas/{demo}");

        Assert.Contains(lista, a => a.Texto("id") == visita && a.Texto("@odata.type") == Reserva);
        Assert.Contains(lista, a => a.Texto("id") == demo);
        Assert.Equal("Demo", ficha.Texto("asunto"));
        // The creator becomes the owner: perteneceAId is the id of the admin whose token the
        // client sends.
        Assert.Equal(Anfitrion.AdminId, ficha.Texto("perteneceAId"));
    }

    [Fact]
    public async Task Crea_ConOportunidadMarcaSuUltimaActividadYRechazaUnaQueNoExiste()
    {
        var oportunidad = (await _cliente.PostJson("/oportunidades", new { titulo = "Obra" })).Texto("id");

        await Crea("Visita", oportunidad);
        // PostAsJsonAsync is called here because PostJson would assert success; an unknown
        // opportunity id must give 404.
        var rechazada = await _cliente.PostAsJsonAsync("/agendas", Cuerpo("Fantasma", "no-existe"));

        // Compared as the local date, the same way the activities tests check it.
        Assert.Equal(DateOnly.FromDateTime(DateTime.Now).ToString("yyyy-MM-dd"), (await _cliente.GetJson($"/oportunidades/{oportunidad}")).Texto("ultimaActividad"));
        Assert.Equal(HttpStatusCode.NotFound, rechazada.StatusCode);
        // The rejected reservation must not have been stored despite the 404.
        Assert.DoesNotContain((await _cliente.GetJson("/agendas")).Valores(), a => a.Texto("asunto") == "Fantasma");
    }

    [Fact]
    public async Task Actualiza_CambiaLaReserva()
    {
        var id = await Crea("Visita");
        var cuerpo = Cuerpo("Visita a obra");
        cuerpo["descripcion"] = "Con planos";

        await _cliente.PutJson($"/agendas/{id}", cuerpo);

        var ficha = await _cliente.GetJson($"/agendas/{id}");
        Assert.Equal("Visita a obra", ficha.Texto("asunto"));
        Assert.Equal("Con planos", ficha.Texto("descripcion"));
    }

    [Fact]
    public async Task Borra_QuitaLaReservaYUnaQueNoExisteResponde404()
    {
        var id = await Crea("Visita");

        Assert.Equal(HttpStatusCode.NoContent, (await _cliente.DeleteAsync($"/agendas/{id}")).StatusCode);

        // After the 204 the entry is gone from the list, and a second DELETE on it answers 404.
        Assert.DoesNotContain((await _cliente.GetJson("/agendas")).Valores(), a => a.Texto("id") == id);
        Assert.Equal(HttpStatusCode.NotFound, (await _cliente.DeleteAsync($"/agendas/{id}")).StatusCode);
    }

    [Fact]
    public async Task Asistentes_SeAnadenSeListanYSeQuitan()
    {
        var id = await Crea("Visita");
        var luis = (await _cliente.PostJson("/contactos", new { nombre = "Luis" })).Texto("id");
        var marta = (await _cliente.PostJson("/contactos", new { nombre = "Marta" })).Texto("id");

        await _cliente.PostJson($"/agendas/{id}/asistentes", new { id = luis });
        await _cliente.PostJson($"/agendas/{id}/asistentes", new { id = marta });
        // The attendee endpoint returns a plain JSON array rather than an OData value wrapper, so
        // it is read with GetFromJsonAsync and EnumerateArray.
        var asistentes = await _cliente.GetFromJsonAsync<System.Text.Json.JsonElement>($"/agendas/{id}/asistentes");
        var borrado = await _cliente.DeleteAsync($"/agendas/{id}/asistentes/{luis}");
        var quedan = await _cliente.GetFromJsonAsync<System.Text.Json.JsonElement>($"/agendas/{id}/asistentes");

        // Both lists are sorted before they are compared, so the order in which the API returns
        // attendees doesn't matter.
        Assert.Equal(new[] { luis, marta }.Order(), asistentes.EnumerateArray().Select(c => c.Texto("id")).Order());
        Assert.Equal(HttpStatusCode.NoContent, borrado.StatusCode);
        Assert.Equal([marta], quedan.EnumerateArray().Select(c => c.Texto("id")));
        // Removing an attendee that was already removed answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await _cliente.DeleteAsync($"/agendas/{id}/asistentes/{luis}")).StatusCode);
    }
}
