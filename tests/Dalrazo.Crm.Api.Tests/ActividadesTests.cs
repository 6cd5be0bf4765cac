/*
 * Integration tests for the /actividades endpoints, run against one shared host per class through
 * the Anfitrion fixture. Helpers build OData-typed JSON bodies for the two activity kinds posted
 * here. Where a test needs an opportunity it creates its own, so results can be filtered by that
 * opportunity's id.
 */
using System.Net;

namespace Dalrazo.Crm.Api.Tests;

public class ActividadesTests(Anfitrion anfitrion) : IClassFixture<Anfitrion>
{
    public const string Dtos = "#Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos.";
    private readonly HttpClient _cliente = anfitrion.Cliente();

    /// <summary>
    /// Meeting body; revisada defaults to false, so a later PUT with true counts as its first
    /// review.
    /// </summary>
    public static Dictionary<string, object?> Reunion(string? oportunidadId, string asunto, bool revisada = false) => new()
    {
        ["@odata.type"] = Dtos + "ActividadReunion",
        ["fecha"] = DateTime.UtcNow,
        ["oportunidadId"] = oportunidadId,
        ["asunto"] = asunto,
        ["transcripcion"] = "Hablamos del presupuesto",
        ["revisada"] = revisada,
    };

    public static Dictionary<string, object?> Manual(string? oportunidadId, string asunto) => new()
    {
        ["@odata.type"] = Dtos + "ActividadManual",
        ["fecha"] = DateTime.UtcNow,
        ["oportunidadId"] = oportunidadId,
        ["asunto"] = asunto,
    };

    /// <summary>
    /// Creates an opportunity and returns its id; the tests hang their activities on it.
    /// </summary>
    private async Task<string> NuevaOportunidad() => (await _cliente.PostJson("/oportunidades", new { titulo = "Obra" })).Texto("id");

    [Fact]
    public async Task Crea_ReunionYManualConOportunidadMarcanSuUltimaActividad()
    {
        var oportunidad = await NuevaOportunidad();

        var reunion = await _cliente.PostJson("/actividades", Reunion(oportunidad, "Visita"));
        var manual = await _cliente.PostJson("/actividades", Manual(oportunidad, "Llamada"));

        Assert.Equal(Dtos + "ActividadReunion", reunion.Texto("@odata.type"));
        Assert.Equal(Dtos + "ActividadManual", manual.Texto("@odata.type"));
        // A manual activity also records the caller's user name, here the admin whose token the
        // fixture's client sends.
        Assert.Equal("Administrador", manual.Texto("usuarioNombre"));
        // The opportunity's ultimaActividad becomes today's local date, written as yyyy-MM-dd,
        // once an activity is added to it.
        Assert.Equal(DateOnly.FromDateTime(DateTime.Now).ToString("yyyy-MM-dd"), (await _cliente.GetJson($"/oportunidades/{oportunidad}")).Texto("ultimaActividad"));
    }

    [Fact]
    public async Task DameListaYDameFicha_FiltranCuentanYDevuelvenElTipo()
    {
        var oportunidad = await NuevaOportunidad();
        await _cliente.PostJson("/actividades", Manual(oportunidad, "Llamada 1"));
        var segunda = (await _cliente.PostJson("/actividades", Manual(oportunidad, "Llamada 2"))).Texto("id");

        var lista = await _cliente.GetJson($"/actividades?$filter=oportunidadId eq '{oportunidad}'&$top=1&$count=true");
        var ficha = await _cliente.GetJson($"/actividades/{segunda}");

        // Three, though only two activities were posted here: one more already carries this
        // opportunity's id. $count reports the whole filtered total, while $top=1 limits the page
        // to a single entry.
        Assert.Equal(3, lista.GetProperty("@odata.count").GetInt32());
        Assert.Single(lista.Valores());
        Assert.Equal("Llamada 2", ficha.Texto("asunto"));
    }

    [Fact]
    public async Task Actualiza_RevisarUnaReunionPorPrimeraVezAnadeUnaInternaConElRevisor()
    {
        var oportunidad = await NuevaOportunidad();
        var id = (await _cliente.PostJson("/actividades", Reunion(oportunidad, "Visita"))).Texto("id");

        var revisada = await _cliente.PutJson($"/actividades/{id}", Reunion(oportunidad, "Visita revisada", revisada: true));
        // A second review with the same data must not add another internal activity, which the
        // Assert.Single below checks.
        await _cliente.PutJson($"/actividades/{id}", Reunion(oportunidad, "Visita revisada", revisada: true));

        Assert.True(revisada.GetProperty("revisada").GetBoolean());
        var internas = (await _cliente.GetJson($"/actividades?$filter=oportunidadId eq '{oportunidad}'")).Valores()
            .Where(a => a.Texto("@odata.type") == Dtos + "ActividadInterna" && a.Opcional("cambio") == "ReunionRevisada");
        Assert.Equal(id, Assert.Single(internas).Texto("actividadId"));
        Assert.Contains("Administrador", Assert.Single(internas).Texto("descripcion"));
    }

    [Fact]
    public async Task Actualiza_UnaManualCambiaSusDatos()
    {
        var id = (await _cliente.PostJson("/actividades", Manual(null, "Llamada"))).Texto("id");
        var cambio = Manual(null, "Llamada larga");
        cambio["descripcion"] = "Pide oferta";

        await _cliente.PutJson($"/actividades/{id}", cambio);

        var ficha = await _cliente.GetJson($"/actividades/{id}");
        Assert.Equal("Llamada larga", ficha.Texto("asunto"));
        Assert.Equal("Pide oferta", ficha.Texto("descripcion"));
    }

    [Fact]
    public async Task Borra_QuitaLaActividadYUnaQueNoExisteResponde404()
    {
        var id = (await _cliente.PostJson("/actividades", Manual(null, "Llamada"))).Texto("id");

        Assert.Equal(HttpStatusCode.NoContent, (await _cliente.DeleteAsync($"/actividades/{id}")).StatusCode);

        Assert.Equal(HttpStatusCode.NotFound, (await _cliente.GetAsync($"/actividades/{id}")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _cliente.DeleteAsync($"/actividades/{id}")).StatusCode);
        // PutAsync is called directly because PutJson asserts a success status and would fail
        // before the 404 could be checked.
        Assert.Equal(HttpStatusCode.NotFound, (await _cliente.PutAsync($"/actividades/{id}", System.Net.Http.Json.JsonContent.Create(Manual(null, "x")))).StatusCode);
    }
}
