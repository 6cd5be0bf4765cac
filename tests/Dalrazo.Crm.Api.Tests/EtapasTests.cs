/*
 * Tests the stage endpoints, which keep stages in a chain: each stage names its predecessor
 * through anteriorId, and GET /etapas returns them in chain order. xUnit builds a new class
 * instance for each test, so each test creates its own Anfitrion, takes its client in
 * InitializeAsync and disposes it in DisposeAsync. The exact chain assertions rely on each test
 * starting from only the two seeded stages. Cadena returns the listed ids in order, and Crea
 * inserts a stage after the given predecessor.
 */
using System.Net;
using System.Net.Http.Json;

namespace Dalrazo.Crm.Api.Tests;

public class EtapasTests : IAsyncLifetime
{
    /// <summary>
    /// Ids of the two seeded stages. The list test shows both are protegida and that they make up
    /// the whole starting chain, in this order.
    /// </summary>
    private const string Nueva = "6BB202DC-B2A5-F38C-CE43-8CB19C63D9C7";
    private const string Baja = "BF053C26-4F44-1EA2-3373-86890287C83C";
    private readonly Anfitrion _anfitrion = new();
    private HttpClient _cliente = null!;

    public Task InitializeAsync()
    {
        _cliente = _anfitrion.Cliente();
        return Task.CompletedTask;
    }

    public async Task DisposeAsync() => await _anfitrion.DisposeAsync();

    private async Task<string[]> Cadena() => (await _cliente.GetJson("/etapas")).Valores().Select(e => e.Texto("id")).ToArray();

    private async Task<string> Crea(string descripcion, string anteriorId) =>
        (await _cliente.PostJson("/etapas", new { descripcion, anteriorId })).Texto("id");

    [Fact]
    public async Task DameLista_DevuelveLasEtapasSembradasEnOrdenDeCadena()
    {
        var etapas = (await _cliente.GetJson("/etapas")).Valores();

        Assert.Equal([Nueva, Baja], etapas.Select(etapa => etapa.Texto("id")));
        Assert.All(etapas, etapa => Assert.True(etapa.GetProperty("protegida").GetBoolean()));
    }

    [Fact]
    public async Task Crea_SeEncadenaTrasSuAnteriorYLaSiguienteLaSigue()
    {
        var propuesta = await Crea("Propuesta", Nueva);
        // Inserting after a stage takes the slot directly behind it. Propuesta after Nueva gives
        // Nueva, Propuesta, Baja. Visita, also after Nueva, then pushes Propuesta back, giving
        // Nueva, Visita, Propuesta, Baja.
        var visita = await Crea("Visita", Nueva);

        Assert.Equal([Nueva, visita, propuesta, Baja], await Cadena());
        Assert.Equal("Visita", (await _cliente.GetJson($"/etapas/{visita}")).Texto("descripcion"));
        Assert.Equal([visita], (await _cliente.GetJson("/etapas?$filter=descripcion eq 'Visita'")).Valores().Select(e => e.Texto("id")));
    }

    [Fact]
    public async Task Actualiza_CambiaLaDescripcionYRechazaUnaProtegida()
    {
        var propuesta = await Crea("Propuesta", Nueva);
        var visita = await Crea("Visita", propuesta);

        // Propuesta already follows Nueva, so this PATCH only renames it. The PATCH on protected
        // Nueva must fail and leave its description unchanged.
        var actualizada = await (await _cliente.PatchAsJsonAsync($"/etapas/{propuesta}", new { descripcion = "Oferta", anteriorId = Nueva })).LeeAsync();
        var protegida = await _cliente.PatchAsJsonAsync($"/etapas/{Nueva}", new { descripcion = "Otra" });

        Assert.Equal("Oferta", actualizada.Texto("descripcion"));
        Assert.False(protegida.IsSuccessStatusCode);
        Assert.Equal("Nueva", (await _cliente.GetJson($"/etapas/{Nueva}")).Texto("descripcion"));

        // The chain here starts as Nueva, Propuesta, Visita, Baja. Setting Visita's anteriorId to
        // Nueva moves it ahead of Propuesta, and setting it back to Propuesta restores the order.
        // This shows PATCH relinks both neighbours.
        await (await _cliente.PatchAsJsonAsync($"/etapas/{visita}", new { descripcion = "Visita", anteriorId = Nueva })).LeeAsync();
        Assert.Equal([Nueva, visita, propuesta, Baja], await Cadena());
        await (await _cliente.PatchAsJsonAsync($"/etapas/{visita}", new { descripcion = "Visita", anteriorId = propuesta })).LeeAsync();
        Assert.Equal([Nueva, propuesta, visita, Baja], await Cadena());
    }

    [Fact]
    public async Task Borra_ReenlazaLaCadenaYRechazaUnaProtegida()
    {
        var propuesta = await Crea("Propuesta", Nueva);
        var visita = await Crea("Visita", propuesta);

        // Removing Propuesta from Nueva, Propuesta, Visita, Baja leaves Visita following Nueva.
        // Deleting the protected Baja must fail and leave the chain intact.
        Assert.Equal(HttpStatusCode.NoContent, (await _cliente.DeleteAsync($"/etapas/{propuesta}")).StatusCode);
        Assert.False((await _cliente.DeleteAsync($"/etapas/{Baja}")).IsSuccessStatusCode);

        Assert.Equal([Nueva, visita, Baja], await Cadena());
    }
}
