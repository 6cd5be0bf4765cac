using System.Net;

namespace Dalrazo.Crm.Api.Tests;

public class ConsultasODataTests(Anfitrion anfitrion) : IClassFixture<Anfitrion>
{
    private const string Dtos = "Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos";
    private readonly HttpClient _cliente = anfitrion.Cliente();

    [Fact]
    public async Task Contactos_FiltraOrdenaPaginaYCuenta()
    {
        var prefijo = Guid.NewGuid().ToString("N");
        foreach (var nombre in new[] { "A", "B", "C", "D" })
        {
            await _cliente.PostJson("/contactos", new { nombre = $"{prefijo}{nombre}", apellido = nombre });
        }

        var respuesta = await _cliente.GetJson($"/contactos?$filter=startswith(nombre,'{prefijo}')&$orderby=nombre desc&$skip=1&$top=2&$count=true&$select=apellido");

        Assert.Equal(4, respuesta.GetProperty("@odata.count").GetInt32());
        Assert.Equal(["C", "B"], respuesta.Valores().Select(c => c.Texto("apellido")));
        Assert.All(respuesta.Valores(), c => Assert.Equal(["apellido"], c.EnumerateObject().Select(p => p.Name)));
    }

    [Fact]
    public async Task Oportunidad_ExpandeSoloLasNavegacionesPedidasYSeleccionaMiembros()
    {
        var contacto = (await _cliente.PostJson("/contactos", new { nombre = "Luis" })).Texto("id");
        var id = (await _cliente.PostJson("/oportunidades", new { titulo = "Obra" })).Texto("id");
        await _cliente.PostJson($"/oportunidades/{id}/contactos", new { id = contacto });

        var sinExpandir = await _cliente.GetJson($"/oportunidades/{id}");
        var expandida = await _cliente.GetJson($"/oportunidades/{id}?$select=titulo&$expand=etapa,contactos($select=nombre)");

        Assert.Equal("Obra", sinExpandir.Texto("titulo"));
        Assert.False(sinExpandir.TryGetProperty("etapa", out _));
        Assert.False(expandida.TryGetProperty("descripcion", out _));
        Assert.Equal("Nueva", expandida.GetProperty("etapa").Texto("descripcion"));
        var nombre = Assert.Single(expandida.GetProperty("contactos").EnumerateArray()).EnumerateObject();
        Assert.Equal(["nombre"], nombre.Select(p => p.Name));
    }

    [Fact]
    public async Task Actividades_LaListaFiltradaLlevaLosMiembrosDeCadaTipoDerivado()
    {
        var id = (await _cliente.PostJson("/oportunidades", new { titulo = "Jerarquía" })).Texto("id");
        await _cliente.PostJson("/actividades", new Dictionary<string, object>
        {
            ["@odata.type"] = $"#{Dtos}.ActividadManual", ["fecha"] = DateTime.UtcNow, ["oportunidadId"] = id, ["asunto"] = "Llamada",
        });
        await _cliente.PostJson("/actividades", new Dictionary<string, object>
        {
            ["@odata.type"] = $"#{Dtos}.ActividadReunion", ["fecha"] = DateTime.UtcNow, ["oportunidadId"] = id, ["transcripcion"] = "Hablamos",
        });

        var actividades = (await _cliente.GetJson($"/actividades?$filter=oportunidadId eq '{id}'&$count=true")).Valores();

        Assert.Equal("Llamada", Assert.Single(actividades, a => a.Texto("@odata.type") == $"#{Dtos}.ActividadManual").Texto("asunto"));
        Assert.Equal("Hablamos", Assert.Single(actividades, a => a.Texto("@odata.type") == $"#{Dtos}.ActividadReunion").Texto("transcripcion"));
        Assert.Contains(actividades, a => a.Texto("@odata.type") == $"#{Dtos}.ActividadInterna" && a.Texto("cambio") == "Crear");
    }

    [Fact]
    public async Task RutasFueraDelModelo_AceptanSusOpcionesDeConsulta()
    {
        await _cliente.PostJson("/usuarios", new { nombre = "Autorizante", email = $"{Guid.NewGuid():N}@crm.local" });

        var ajuste = await _cliente.GetJson("/ajustes/4092EDD3-07AA-44F6-A881-F753F2F2854A?$select=valor");
        var autorizados = await _cliente.GetJson($"/usuarios/{Anfitrion.AdminId}/autorizados?$filter=autorizaNombre eq 'Autorizante'");

        Assert.Equal(6, ajuste.GetProperty("valor").GetProperty("mesesActividad").GetInt32());
        Assert.Equal("Autorizante", Assert.Single(autorizados.EnumerateArray()).Texto("autorizaNombre"));
    }

    [Theory]
    [InlineData("/usuarios/" + Anfitrion.AdminId + "?$filter=admin eq true")]
    [InlineData("/etapas?$orderby=descripcion")]
    public async Task UnaOpcionNoPermitidaEnLaAccion_Responde400(string ruta)
    {
        Assert.Equal(HttpStatusCode.BadRequest, (await _cliente.GetAsync(ruta)).StatusCode);
    }

    [Fact]
    public async Task LasOpcionesPermitidasEnLaAccion_Responden()
    {
        Assert.Equal("Nueva", Assert.Single((await _cliente.GetJson("/etapas?$filter=descripcion eq 'Nueva'")).Valores()).Texto("descripcion"));
        Assert.Equal(Anfitrion.AdminId, (await _cliente.GetJson($"/usuarios/{Anfitrion.AdminId}?$select=id")).Texto("id"));
    }
}
