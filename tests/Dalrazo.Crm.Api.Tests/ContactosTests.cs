/*
 * Tests the contact endpoints over HTTP: listing, creation, full update and deletion. Every test
 * shares one Anfitrion through xUnit's class fixture, so contacts made by other tests stay
 * visible. For that reason the list test checks only that its own ids are present, never an exact
 * list. Crea posts a contact with fixed surname, email and position, and returns the id read from
 * the response.
 */
using System.Net;

namespace Dalrazo.Crm.Api.Tests;

public class ContactosTests(Anfitrion anfitrion) : IClassFixture<Anfitrion>
{
    private readonly HttpClient _cliente = anfitrion.Cliente();

    private async Task<string> Crea(string nombre) =>
        (await _cliente.PostJson("/contactos", new { nombre, apellido = "Gil", email = $"{nombre}@cliente.es", cargo = "Compras" })).Texto("id");

    [Fact]
    public async Task DameLista_DevuelveLosCreados()
    {
        var luis = await Crea("Luis");
        var marta = await Crea("Marta");

        var ids = (await _cliente.GetJson("/contactos")).Valores().Select(c => c.Texto("id")).ToList();

        Assert.Contains(luis, ids);
        Assert.Contains(marta, ids);
    }

    [Fact]
    public async Task Crea_YDameFicha_ConElCreadorComoUsuario()
    {
        var id = await Crea("Luis");

        var ficha = await _cliente.GetJson($"/contactos/{id}?$expand=usuarios");

        Assert.Equal("Luis", ficha.Texto("nombre"));
        Assert.Equal("Compras", ficha.Texto("cargo"));
        // Expanding usuarios must give exactly one entry, and its id must be Anfitrion.AdminId,
        // the user the shared client calls as.
        Assert.Equal(Anfitrion.AdminId, Assert.Single(ficha.GetProperty("usuarios").EnumerateArray()).Texto("id"));
    }

    [Fact]
    public async Task Actualiza_CambiaLosDatos()
    {
        var id = await Crea("Luis");

        // The PUT body leaves out cargo, and the test checks only the fields it changes.
        await _cliente.PutJson($"/contactos/{id}", new { nombre = "Luis Miguel", apellido = "Gil", email = "lm@cliente.es", descripcion = "Decide" });

        var ficha = await _cliente.GetJson($"/contactos/{id}");
        Assert.Equal("Luis Miguel", ficha.Texto("nombre"));
        Assert.Equal("Decide", ficha.Texto("descripcion"));
    }

    [Fact]
    public async Task Borra_QuitaElContactoYUnoQueNoExisteResponde404()
    {
        var id = await Crea("Luis");

        Assert.Equal(HttpStatusCode.NoContent, (await _cliente.DeleteAsync($"/contactos/{id}")).StatusCode);

        Assert.Equal(HttpStatusCode.NotFound, (await _cliente.GetAsync($"/contactos/{id}")).StatusCode);
        // A second DELETE on the same id answers 404 rather than 204, so deletion is not
        // idempotent at the status level.
        Assert.Equal(HttpStatusCode.NotFound, (await _cliente.DeleteAsync($"/contactos/{id}")).StatusCode);
    }
}
