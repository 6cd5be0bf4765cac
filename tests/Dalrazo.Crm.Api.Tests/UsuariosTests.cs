/*
 * Tests the user endpoints through a shared class fixture. CreaUsuario gives each user a unique
 * email by adding a Guid, so names repeated across tests don't collide. It also turns the id lists
 * into the {id} reference objects that permiteUsuarios and puedeVerUsuarios expect. Ids sorts
 * references so they can be compared without regard to order.
 */
using System.Net;
using System.Net.Http.Json;

namespace Dalrazo.Crm.Api.Tests;

public class UsuariosTests(Anfitrion anfitrion) : IClassFixture<Anfitrion>
{
    private readonly HttpClient _cliente = anfitrion.Cliente();

    private async Task<string> CreaUsuario(string nombre, string[]? permite = null, string[]? puedeVer = null)
    {
        var usuario = await _cliente.PostJson("/usuarios", new
        {
            nombre,
            apellido = "Prueba",
            email = $"{nombre}-{Guid.NewGuid():N}@crm.local",
            permiteUsuarios = (permite ?? []).Select(id => new { id }),
            puedeVerUsuarios = (puedeVer ?? []).Select(id => new { id }),
        });
        return usuario.Texto("id");
    }

    private static string[] Ids(System.Text.Json.JsonElement[] referencias) => referencias.Select(r => r.Texto("id")).Order().ToArray();

    [Fact]
    public async Task DameLista_IncluyeAlAdministradorYLosCreados()
    {
        var ana = await CreaUsuario("Ana");
        var bea = await CreaUsuario("Bea");

        var ids = (await _cliente.GetJson("/usuarios")).Valores().Select(u => u.Texto("id"));

        // Superset lets the list also hold users from other tests. It only requires the admin and
        // the two new users to be present.
        Assert.Superset(new HashSet<string> { Anfitrion.AdminId, ana, bea }, ids.ToHashSet());
    }

    [Fact]
    public async Task Crea_GuardaPermisosDadosYAutorizaAlQuePide()
    {
        var ana = await CreaUsuario("Ana");
        var bea = await CreaUsuario("Bea");
        var carla = await CreaUsuario("Carla");
        var dani = await CreaUsuario("Dani");

        // Eva is created with permite set to Ana and Bea, yet ends with permiteUsuarios holding
        // the admin, Ana and Bea. The calling user is added automatically, while puedeVerUsuarios
        // keeps exactly what was sent.
        var eva = await CreaUsuario("Eva", permite: [ana, bea], puedeVer: [carla, dani]);

        var ficha = await _cliente.GetJson($"/usuarios/{eva}?$expand=permiteUsuarios,puedeVerUsuarios");
        Assert.Equal(new[] { Anfitrion.AdminId, ana, bea }.Order(), Ids(ficha.GetProperty("permiteUsuarios").EnumerateArray().ToArray()));
        Assert.Equal(new[] { carla, dani }.Order(), Ids(ficha.GetProperty("puedeVerUsuarios").EnumerateArray().ToArray()));
    }

    [Fact]
    public async Task Crea_RechazaUnPermitidoQueNoExiste()
    {
        var email = $"nadie-{Guid.NewGuid():N}@crm.local";

        // An unknown id in permiteUsuarios makes the request fail, and no user with that email is
        // stored afterwards. So the create is not saved in part.
        var respuesta = await _cliente.PostAsJsonAsync("/usuarios", new { nombre = "Nadie", email, permiteUsuarios = new[] { new { id = "no-existe" } } });

        Assert.False(respuesta.IsSuccessStatusCode);
        var usuarios = (await _cliente.GetJson("/usuarios")).Valores();
        Assert.DoesNotContain(usuarios, u => u.Texto("email") == email);
    }

    [Fact]
    public async Task Actualiza_CambiaLosDatosYLaBajaSeLeeComoEsBaja()
    {
        var id = await CreaUsuario("Ana");

        // The request sets baja to true, and the read side exposes that value as esBaja.
        await _cliente.PutJson($"/usuarios/{id}", new { nombre = "Ana María", apellido = "Ruiz", email = "ana.maria@crm.local", cargo = "Ventas", baja = true });

        var ficha = await _cliente.GetJson($"/usuarios/{id}");
        Assert.Equal("Ana María", ficha.Texto("nombre"));
        Assert.Equal("Ventas", ficha.Texto("cargo"));
        Assert.True(ficha.GetProperty("esBaja").GetBoolean());
    }

    [Fact]
    public async Task Borra_QuitaAlUsuarioDeLaLista()
    {
        var id = await CreaUsuario("Ana");

        Assert.Equal(HttpStatusCode.NoContent, (await _cliente.DeleteAsync($"/usuarios/{id}")).StatusCode);

        Assert.DoesNotContain((await _cliente.GetJson("/usuarios")).Valores(), u => u.Texto("id") == id);
    }

    [Fact]
    public async Task Autorizados_DevuelveLasFilasConAmbosNombres()
    {
        var ana = await CreaUsuario("Ana");

        // Ana was created by the admin, who is therefore in her permiteUsuarios. So the admin's
        // autorizados list holds a row with Ana as usuarioId and autorizaNombre, and the admin as
        // usuarioAutId and autorizadoNombre.
        var autorizados = await _cliente.GetFromJsonAsync<System.Text.Json.JsonElement>($"/usuarios/{Anfitrion.AdminId}/autorizados");

        var fila = Assert.Single(autorizados.EnumerateArray(), a => a.Texto("usuarioId") == ana);
        Assert.Equal("Ana", fila.Texto("autorizaNombre"));
        Assert.Equal(Anfitrion.AdminId, fila.Texto("usuarioAutId"));
        Assert.Equal("Administrador", fila.Texto("autorizadoNombre"));
    }

    [Fact]
    public async Task SinTokenOConElDeQuienNoEsUsuario_Responde403()
    {
        // A client from CreateClient and one from Cliente with an email that belongs to no user
        // both get 403 rather than 401.
        Assert.Equal(HttpStatusCode.Forbidden, (await anfitrion.CreateClient().GetAsync("/usuarios")).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await anfitrion.Cliente("nadie@crm.local").GetAsync("/usuarios")).StatusCode);
    }
}
