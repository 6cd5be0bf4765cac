/*
 * Tests the opportunity endpoints and their subresources (contacts, agenda and activities), mainly
 * through the activity log each change writes. All tests share one Anfitrion through the class
 * fixture, so the top-level list checks use Contains. Nueva and Baja are the same seeded stage ids
 * as in EtapasTests. Crea posts an opportunity worth 1200, NuevoContacto posts a contact with
 * surname Gil, and Actividades reads an opportunity's log. DeTipo narrows that log to one derived
 * type by its @odata.type.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Dalrazo.Crm.Api.Tests;

public class OportunidadesTests(Anfitrion anfitrion) : IClassFixture<Anfitrion>
{
    private const string Nueva = "6BB202DC-B2A5-F38C-CE43-8CB19C63D9C7";
    private const string Baja = "BF053C26-4F44-1EA2-3373-86890287C83C";
    /// <summary>
    /// The prefix is taken from ActividadesTests so that both test classes compare against the same
    /// type names.
    /// </summary>
    private const string Dtos = ActividadesTests.Dtos;
    private readonly HttpClient _cliente = anfitrion.Cliente();

    private async Task<string> Crea(string titulo = "Obra") => (await _cliente.PostJson("/oportunidades", new { titulo, valorEconomico = 1200 })).Texto("id");

    private async Task<string> NuevoContacto(string nombre) => (await _cliente.PostJson("/contactos", new { nombre, apellido = "Gil" })).Texto("id");

    private async Task<JsonElement[]> Actividades(string id) => (await _cliente.GetJson($"/oportunidades/{id}/actividades")).Valores();

    private static JsonElement[] DeTipo(JsonElement[] actividades, string tipo) =>
        actividades.Where(a => a.Texto("@odata.type") == Dtos + tipo).ToArray();

    [Fact]
    public async Task Crea_SinEtapaTomaLaNuevaYAnotaSuCreacion()
    {
        var id = await Crea();

        var ficha = await _cliente.GetJson($"/oportunidades/{id}?$expand=etapa,actividades");

        // An opportunity created without etapaId starts in Nueva. Its log holds exactly one
        // activity, whose cambio is Crear.
        Assert.Equal(Nueva, ficha.Texto("etapaId"));
        Assert.Equal("Nueva", ficha.GetProperty("etapa").Texto("descripcion"));
        Assert.Equal("Crear", Assert.Single(ficha.GetProperty("actividades").EnumerateArray()).Texto("cambio"));
    }

    [Fact]
    public async Task DameListaYDameFicha_ConSusNavegacionesExpandidas()
    {
        var obra = await Crea("Obra");
        var reforma = await Crea("Reforma");
        var luis = await NuevoContacto("Luis");
        await _cliente.PostJson($"/oportunidades/{obra}/contactos", new { id = luis });
        await _cliente.PostJson($"/oportunidades/{obra}/agenda", AgendasTests.Cuerpo("Visita"));

        var ids = (await _cliente.GetJson("/oportunidades")).Valores().Select(o => o.Texto("id")).ToList();
        var ficha = await _cliente.GetJson($"/oportunidades/{obra}?$expand=contactos,agenda,actividades,etapa");

        Assert.Contains(obra, ids);
        Assert.Contains(reforma, ids);
        Assert.Equal(luis, Assert.Single(ficha.GetProperty("contactos").EnumerateArray()).Texto("id"));
        Assert.Equal("Visita", Assert.Single(ficha.GetProperty("agenda").EnumerateArray()).Texto("asunto"));
        // The count of three fits one entry each for the creation, adding Luis and the agenda
        // item, since the other tests show each of those writes to the log.
        Assert.Equal(3, ficha.GetProperty("actividades").GetArrayLength());
        Assert.Equal(Nueva, ficha.GetProperty("etapa").Texto("id"));
    }

    [Fact]
    public async Task Actualiza_AnotaElCambioYElCambioDeEtapaConAmbasDescripciones()
    {
        var id = await Crea();

        // Moving from Nueva to Baja through PUT must log a metadata change and exactly one
        // ActividadCambioEtapa. That entry holds the descriptions of both the old and the new
        // stage.
        var actualizada = await _cliente.PutJson($"/oportunidades/{id}", new { titulo = "Obra grande", fecha = "2026-11-30", etapaId = Baja, valorEconomico = 5000 });

        Assert.Equal("Obra grande", actualizada.Texto("titulo"));
        var actividades = await Actividades(id);
        // Opcional is used here because cambio and tipo are not present on every activity type.
        Assert.Contains(actividades, a => a.Opcional("cambio") == "MetadatosOportunidad" && a.Opcional("tipo") == "ActividadMetadatos");
        var cambio = Assert.Single(DeTipo(actividades, "ActividadCambioEtapa"));
        Assert.Equal("Nueva", cambio.Texto("etapaAnteriorDescripcion"));
        Assert.Equal("Baja", cambio.Texto("etapaNuevaDescripcion"));
    }

    [Fact]
    public async Task Borra_ConContactosLaDaDeBajaYYaNoSePuedeActualizarNiBorrar()
    {
        // With a contact linked, DELETE does not remove the opportunity; it puts it in Baja and
        // sets fechaBaja. It also logs a stage change to Baja and a Baja entry whose description
        // starts with the admin's name, Administrador. After that, both PUT and DELETE are
        // rejected.
        var id = await Crea();
        await _cliente.PostJson($"/oportunidades/{id}/contactos", new { id = await NuevoContacto("Luis") });

        Assert.Equal(HttpStatusCode.NoContent, (await _cliente.DeleteAsync($"/oportunidades/{id}")).StatusCode);

        var ficha = await _cliente.GetJson($"/oportunidades/{id}");
        Assert.Equal(Baja, ficha.Texto("etapaId"));
        Assert.NotEqual(JsonValueKind.Null, ficha.GetProperty("fechaBaja").ValueKind);
        var actividades = await Actividades(id);
        Assert.Equal(Baja, Assert.Single(DeTipo(actividades, "ActividadCambioEtapa")).Texto("etapaNuevaId"));
        Assert.Contains(actividades, a => a.Opcional("cambio") == "Baja" && a.Opcional("descripcion")!.StartsWith("Administrador"));
        Assert.False((await _cliente.PutAsJsonAsync($"/oportunidades/{id}", new { titulo = "Otra" })).IsSuccessStatusCode);
        Assert.False((await _cliente.DeleteAsync($"/oportunidades/{id}")).IsSuccessStatusCode);
    }

    [Fact]
    public async Task Borra_ConSoloSusActividadesInternasLaElimina()
    {
        // When the only activities are the opportunity's own internal ones, such as the creation
        // entry, DELETE removes it completely from the list.
        var id = await Crea();

        Assert.Equal(HttpStatusCode.NoContent, (await _cliente.DeleteAsync($"/oportunidades/{id}")).StatusCode);

        Assert.DoesNotContain((await _cliente.GetJson("/oportunidades")).Valores(), o => o.Texto("id") == id);
    }

    [Fact]
    public async Task Contactos_SeAnadenSeConsultanYSeQuitanAnotandoCadaCambio()
    {
        var id = await Crea();
        var luis = await NuevoContacto("Luis");
        var marta = await NuevoContacto("Marta");

        await _cliente.PostJson($"/oportunidades/{id}/contactos", new { id = luis });
        await _cliente.PostJson($"/oportunidades/{id}/contactos", new { id = marta });
        var lista = (await _cliente.GetJson($"/oportunidades/{id}/contactos")).Valores();
        var ficha = await _cliente.GetJson($"/oportunidades/{id}/contactos/{marta}");
        var borrado = await _cliente.DeleteAsync($"/oportunidades/{id}/contactos/{luis}");

        // Both sides are sorted because the order of linked contacts is not asserted.
        Assert.Equal(new[] { luis, marta }.Order(), lista.Select(c => c.Texto("id")).Order());
        Assert.Equal("Marta", ficha.Texto("nombre"));
        Assert.Equal(HttpStatusCode.NoContent, borrado.StatusCode);
        Assert.Equal([marta], (await _cliente.GetJson($"/oportunidades/{id}/contactos")).Valores().Select(c => c.Texto("id")));
        var actividades = await Actividades(id);
        // Each link adds one Añadir entry, so two contacts give two. Unlinking writes an Eliminado
        // entry naming the contact as nombre plus apellido, here Luis Gil.
        Assert.Equal(2, actividades.Count(a => a.Opcional("cambio") == "Añadir"));
        Assert.Contains(actividades, a => a.Opcional("cambio") == "Eliminado" && a.Opcional("descripcion")!.Contains("Luis Gil"));
    }

    [Fact]
    public async Task Contactos_RechazaRepetidosDesconocidosYRelacionesQueNoExisten()
    {
        var id = await Crea();
        var luis = await NuevoContacto("Luis");
        await _cliente.PostJson($"/oportunidades/{id}/contactos", new { id = luis });

        // The three cases are: a repeated link fails, with no status pinned; an unknown contact id
        // gives 400; unlinking something never linked gives 404. The single remaining link shows
        // none of these calls changed the relation.
        Assert.False((await _cliente.PostAsJsonAsync($"/oportunidades/{id}/contactos", new { id = luis })).IsSuccessStatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await _cliente.PostAsJsonAsync($"/oportunidades/{id}/contactos", new { id = "no-existe" })).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _cliente.DeleteAsync($"/oportunidades/{id}/contactos/no-existe")).StatusCode);
        Assert.Single((await _cliente.GetJson($"/oportunidades/{id}/contactos")).Valores());
    }

    [Fact]
    public async Task Agenda_SeCreaAnotandoLaYMarcandoLaUltimaActividad()
    {
        var id = await Crea();

        var agenda = await _cliente.PostJson($"/oportunidades/{id}/agenda", AgendasTests.Cuerpo("Visita"));
        await _cliente.PostJson($"/oportunidades/{id}/agenda", AgendasTests.Cuerpo("Demo"));

        Assert.Equal(new[] { "Demo", "Visita" }, (await _cliente.GetJson($"/oportunidades/{id}/agenda")).Valores().Select(a => a.Texto("asunto")).Order());
        // Only the Visita item is traced. Its internal activity points to it through agendaId and
        // copies its asunto into agendaAsunto.
        var interna = Assert.Single(await Actividades(id), a => a.Opcional("tipo") == "ActividadAgenda" && a.Opcional("agendaId") == agenda.Texto("id"));
        Assert.Equal("Visita", interna.Texto("agendaAsunto"));
        // Creating agenda items sets ultimaActividad to the current local date, written as
        // yyyy-MM-dd.
        Assert.Equal(DateOnly.FromDateTime(DateTime.Now).ToString("yyyy-MM-dd"), (await _cliente.GetJson($"/oportunidades/{id}")).Texto("ultimaActividad"));
    }

    [Fact]
    public async Task Actividades_SeCreanYLaManualAnotaSuAlta()
    {
        var id = await Crea();

        // Both activity types are stored, but only the manual one logs an AltaManual entry, which
        // points back to it through actividadId. The reunion writes no AltaReunion entry.
        var reunion = await _cliente.PostJson($"/oportunidades/{id}/actividades", ActividadesTests.Reunion(id, "Visita"));
        var manual = await _cliente.PostJson($"/oportunidades/{id}/actividades", ActividadesTests.Manual(id, "Llamada"));

        var actividades = await Actividades(id);
        Assert.Contains(actividades, a => a.Texto("id") == reunion.Texto("id") && a.Texto("@odata.type") == Dtos + "ActividadReunion");
        Assert.Contains(actividades, a => a.Texto("id") == manual.Texto("id") && a.Texto("@odata.type") == Dtos + "ActividadManual");
        Assert.Equal(manual.Texto("id"), Assert.Single(actividades, a => a.Opcional("cambio") == "AltaManual").Texto("actividadId"));
        Assert.DoesNotContain(actividades, a => a.Opcional("cambio") == "AltaReunion");
    }
}
