/*
 * Tests for reading and updating a setting by id, and for a 404 on an unknown id. Each test class
 * gets its own fixture and database file, so the 9 written here doesn't reach other classes that
 * read the seeded 6.
 */
using System.Net;
using System.Net.Http.Json;

namespace Dalrazo.Crm.Api.Tests;

public class AjustesTests(Anfitrion anfitrion) : IClassFixture<Anfitrion>
{
    private const string Ajuste = "/ajustes/4092EDD3-07AA-44F6-A881-F753F2F2854A";
    private readonly HttpClient _cliente = anfitrion.Cliente();

    [Fact]
    public async Task DameFicha_DevuelveElValorSembradoYActualiza_LoCambia()
    {
        Assert.Equal(6, (await _cliente.GetJson(Ajuste)).GetProperty("valor").GetProperty("mesesActividad").GetInt32());

        await _cliente.PutJson(Ajuste, new { id = "4092EDD3-07AA-44F6-A881-F753F2F2854A", valor = new { mesesActividad = 9 } });

        Assert.Equal(9, (await _cliente.GetJson(Ajuste)).GetProperty("valor").GetProperty("mesesActividad").GetInt32());
    }

    [Fact]
    public async Task UnAjusteQueNoExiste_Responde404()
    {
        Assert.Equal(HttpStatusCode.NotFound, (await _cliente.GetAsync("/ajustes/no-existe")).StatusCode);
        // The PUT body has no id; the unknown id in the route alone yields 404.
        Assert.Equal(HttpStatusCode.NotFound, (await _cliente.PutAsJsonAsync("/ajustes/no-existe", new { valor = new { mesesActividad = 1 } })).StatusCode);
    }
}
