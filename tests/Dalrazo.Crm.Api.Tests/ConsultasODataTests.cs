/*
 * Checks how the API applies OData query options: filtering, ordering, paging, counting, $select
 * and $expand, including through navigations and derived types. It also checks which options each
 * action refuses. Tests share one database per class, so most give their data a GUID prefix and
 * filter on it to ignore rows made by other tests.
 */
using System.Net;

namespace Dalrazo.Crm.Api.Tests;

public class ConsultasODataTests(Anfitrion anfitrion) : IClassFixture<Anfitrion>
{
    private const string Dtos = "Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos";
    private readonly HttpClient _cliente = anfitrion.Cliente();

    [Fact]
    public async Task Contactos_FiltraOrdenaPaginaYCuenta()
    {
        // A unique prefix keeps this test's four contacts apart from every other contact in the
        // shared database.
        var prefijo = Guid.NewGuid().ToString("N");
        foreach (var nombre in new[] { "A", "B", "C", "D" })
        {
            await _cliente.PostJson("/contactos", new { nombre = $"{prefijo}{nombre}", apellido = nombre });
        }

        // Descending by nombre gives D, C, B, A; $skip=1 drops D and $top=2 keeps C and B, while
        // $count stays 4 because it ignores paging.
        var respuesta = await _cliente.GetJson($"/contactos?$filter=startswith(nombre,'{prefijo}')&$orderby=nombre desc&$skip=1&$top=2&$count=true&$select=apellido");

        Assert.Equal(4, respuesta.GetProperty("@odata.count").GetInt32());
        Assert.Equal(["C", "B"], respuesta.Valores().Select(c => c.Texto("apellido")));
        // $select=apellido leaves only that member in each entry, not even the id.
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
        // Without $expand, the stage navigation is absent from the response.
        Assert.False(sinExpandir.TryGetProperty("etapa", out _));
        Assert.False(expandida.TryGetProperty("descripcion", out _));
        // A new opportunity created without etapaId ends up in the stage described as Nueva.
        Assert.Equal("Nueva", expandida.GetProperty("etapa").Texto("descripcion"));
        var nombre = Assert.Single(expandida.GetProperty("contactos").EnumerateArray()).EnumerateObject();
        Assert.Equal(["nombre"], nombre.Select(p => p.Name));
    }

    [Fact]
    public async Task Oportunidades_FiltranYOrdenanPorNavegacionesSinExpandirlas()
    {
        var prefijo = Guid.NewGuid().ToString("N");
        var etapa = (await _cliente.PostJson("/etapas", new { descripcion = $"Cualificada{prefijo}" })).Texto("id");
        var marta = (await _cliente.PostJson("/contactos", new { nombre = $"Marta{prefijo}" })).Texto("id");
        await _cliente.PostJson("/oportunidades", new { titulo = $"{prefijo}Cualificada", etapaId = etapa });
        var nueva = (await _cliente.PostJson("/oportunidades", new { titulo = $"{prefijo}Nueva" })).Texto("id");
        await _cliente.PostJson($"/oportunidades/{nueva}/contactos", new { id = marta });

        var porEtapa = await _cliente.GetJson($"/oportunidades?$filter=etapa/descripcion eq 'Cualificada{prefijo}'&$select=titulo");
        // Descending by stage description puts Nueva before Cualificada followed by the prefix,
        // since N sorts after C.
        var ordenadas = await _cliente.GetJson($"/oportunidades?$filter=startswith(titulo,'{prefijo}')&$orderby=etapa/descripcion desc&$select=titulo");
        var conMarta = await _cliente.GetJson($"/oportunidades?$filter=contactos/any(c:c/nombre eq 'Marta{prefijo}')&$count=true");

        Assert.Equal(["titulo"], Assert.Single(porEtapa.Valores()).EnumerateObject().Select(p => p.Name));
        Assert.Equal([$"{prefijo}Nueva", $"{prefijo}Cualificada"], ordenadas.Valores().Select(o => o.Texto("titulo")));
        Assert.Equal(1, conMarta.GetProperty("@odata.count").GetInt32());
        // Filtering through contactos doesn't expand them: the navigation is still left out of the
        // result.
        Assert.False(Assert.Single(conMarta.Valores()).TryGetProperty("contactos", out _));
    }

    [Fact]
    public async Task Reserva_ExpandeYFiltraSusAsistentes()
    {
        var prefijo = Guid.NewGuid().ToString("N");
        var oportunidad = (await _cliente.PostJson("/oportunidades", new { titulo = "Asistentes" })).Texto("id");
        var id = (await _cliente.PostJson($"/oportunidades/{oportunidad}/agenda", AgendasTests.Cuerpo("Visita"))).Texto("id");
        foreach (var nombre in new[] { "Marta", "Pedro" })
        {
            var contacto = (await _cliente.PostJson("/contactos", new { nombre = nombre + prefijo })).Texto("id");
            await _cliente.PostJson($"/agendas/{id}/asistentes", new { id = contacto });
        }

        // asistentes belongs to the AgendaReserva derived type, so the expand path names that type
        // before the navigation.
        var ficha = await _cliente.GetJson($"/agendas/{id}?$expand={Dtos}.AgendaReserva/asistentes($select=nombre)");
        var anidada = await _cliente.GetJson($"/oportunidades/{oportunidad}?$expand=agenda($expand={Dtos}.AgendaReserva/asistentes)");
        var filtrada = await _cliente.GetJson($"/agendas?$filter={Dtos}.AgendaReserva/asistentes/any(a:a/nombre eq 'Pedro{prefijo}')&$select=inicio");

        // Each name is Marta or Pedro, five letters, followed by the prefix, so [..5] cuts off the
        // prefix before comparing.
        Assert.Equal(["Marta", "Pedro"], ficha.GetProperty("asistentes").EnumerateArray().Select(c => c.Texto("nombre")[..5]).Order());
        var asistentes = Assert.Single(anidada.GetProperty("agenda").EnumerateArray()).GetProperty("asistentes").EnumerateArray();
        // A nested expand without $select still brings each attendee's id.
        Assert.Equal(2, asistentes.Count(c => c.Opcional("id") is not null));
        // Only the reservation with Pedro among its attendees matches the filter.
        Assert.Single(filtrada.Valores());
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

        // No cast or $select is given here, yet each entry must still carry the members of its own
        // derived type.
        var actividades = (await _cliente.GetJson($"/actividades?$filter=oportunidadId eq '{id}'&$count=true")).Valores();

        Assert.Equal("Llamada", Assert.Single(actividades, a => a.Texto("@odata.type") == $"#{Dtos}.ActividadManual").Texto("asunto"));
        Assert.Equal("Hablamos", Assert.Single(actividades, a => a.Texto("@odata.type") == $"#{Dtos}.ActividadReunion").Texto("transcripcion"));
        // Besides the two activities posted, the list holds an internal activity with cambio
        // Crear.
        Assert.Contains(actividades, a => a.Texto("@odata.type") == $"#{Dtos}.ActividadInterna" && a.Texto("cambio") == "Crear");
        // A filter on a derived-type member goes through a cast to ActividadManual and matches
        // only the call.
        Assert.Single((await _cliente.GetJson($"/actividades?$filter=oportunidadId eq '{id}' and {Dtos}.ActividadManual/asunto eq 'Llamada'&$select=fecha")).Valores());
    }

    [Fact]
    public async Task RutasFueraDelModelo_AceptanSusOpcionesDeConsulta()
    {
        // Creating a user as the admin is expected to add that user to the admin's autorizados
        // list, which is checked below.
        await _cliente.PostJson("/usuarios", new { nombre = "Autorizante", email = $"{Guid.NewGuid():N}@crm.local" });

        var ajuste = await _cliente.GetJson("/ajustes/4092EDD3-07AA-44F6-A881-F753F2F2854A?$select=valor");
        // The autorizados route returns a plain JSON array rather than an OData value wrapper, yet
        // it still applies $filter.
        var autorizados = await _cliente.GetJson($"/usuarios/{Anfitrion.AdminId}/autorizados?$filter=autorizaNombre eq 'Autorizante'");

        Assert.Equal(6, ajuste.GetProperty("valor").GetProperty("mesesActividad").GetInt32());
        Assert.Equal("Autorizante", Assert.Single(autorizados.EnumerateArray()).Texto("autorizaNombre"));
    }

    /// <summary>
    /// Each action allows only some options: $filter on a single user and $orderby on stages are
    /// refused with 400.
    /// </summary>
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
        // The same routes accept the options they do allow: $filter on stages and $select on a
        // single user.
        Assert.Equal("Nueva", Assert.Single((await _cliente.GetJson("/etapas?$filter=descripcion eq 'Nueva'")).Valores()).Texto("descripcion"));
        Assert.Equal(Anfitrion.AdminId, (await _cliente.GetJson($"/usuarios/{Anfitrion.AdminId}?$select=id")).Texto("id"));
    }
}
