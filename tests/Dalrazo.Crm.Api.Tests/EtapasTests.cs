namespace Dalrazo.Crm.Api.Tests;

public class EtapasTests : IAsyncLifetime
{
    private const string Nueva = "6BB202DC-B2A5-F38C-CE43-8CB19C63D9C7";
    private const string Baja = "BF053C26-4F44-1EA2-3373-86890287C83C";
    private readonly Anfitrion _anfitrion = new();

    public Task InitializeAsync() => Task.CompletedTask;

    public async Task DisposeAsync() => await _anfitrion.DisposeAsync();

    [Fact]
    public async Task DameLista_DevuelveLasEtapasSembradasEnOrdenDeCadena()
    {
        var etapas = (await _anfitrion.Cliente().GetJson("/etapas")).Valores();

        Assert.Equal([Nueva, Baja], etapas.Select(etapa => etapa.Texto("id")));
        Assert.All(etapas, etapa => Assert.True(etapa.GetProperty("protegida").GetBoolean()));
    }
}
