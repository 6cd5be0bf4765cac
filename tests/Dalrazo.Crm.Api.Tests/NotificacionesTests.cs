/*
 * Tests the notification endpoints against two notifications of different derived types. Each test
 * has its own Anfitrion, and InitializeAsync stores both notifications directly through
 * Anfitrion.Inserta before any request. The tests check three things: the list runs newest first
 * and honours OData $filter, $count and $top; a single notification carries its @odata.type and
 * the members of its own type; and deletion removes it.
 */
using System.Net;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

namespace Dalrazo.Crm.Api.Tests;

public class NotificacionesTests : IAsyncLifetime
{
    private const string Dtos = "#Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos.";
    private readonly Anfitrion _anfitrion = new();
    /// <summary>
    /// The acta is dated an hour before the vencido notice, which fixes the expected newest-first
    /// order.
    /// </summary>
    private readonly NotificacionActa _acta = new()
    {
        Id = Guid.NewGuid().ToString(), Descripcion = "Acta", Fecha = DateTime.Now.AddHours(-1), PerteneceAId = Anfitrion.AdminId, ActividadId = "actividad-1",
    };
    private readonly NotificacionEventoVencido _vencido = new()
    {
        Id = Guid.NewGuid().ToString(), Descripcion = "Vencido", Fecha = DateTime.Now, PerteneceAId = Anfitrion.AdminId, AgendaId = "agenda-1",
    };
    private HttpClient _cliente = null!;

    public async Task InitializeAsync()
    {
        _cliente = _anfitrion.Cliente();
        await _anfitrion.Inserta(_acta);
        await _anfitrion.Inserta(_vencido);
    }

    public async Task DisposeAsync() => await _anfitrion.DisposeAsync();

    [Fact]
    public async Task DameLista_DeLaMasRecienteALaMasAntiguaConFiltroYCuenta()
    {
        var todas = (await _cliente.GetJson("/notificaciones")).Valores();
        var filtrada = await _cliente.GetJson("/notificaciones?$filter=descripcion eq 'Acta'&$count=true&$top=1");

        Assert.Equal([_vencido.Id, _acta.Id], todas.Select(n => n.Texto("id")));
        // Only Acta matches the filter, so @odata.count is 1, and $top=1 returns that single
        // notification.
        Assert.Equal(1, filtrada.GetProperty("@odata.count").GetInt32());
        Assert.Equal(_acta.Id, Assert.Single(filtrada.Valores()).Texto("id"));
    }

    [Fact]
    public async Task DameFicha_LlevaLosMiembrosDeCadaTipo()
    {
        var acta = await _cliente.GetJson($"/notificaciones/{_acta.Id}");
        var vencido = await _cliente.GetJson($"/notificaciones/{_vencido.Id}");

        Assert.Equal(Dtos + "NotificacionActa", acta.Texto("@odata.type"));
        Assert.Equal("actividad-1", acta.Texto("actividadId"));
        Assert.Equal(Dtos + "NotificacionEventoVencido", vencido.Texto("@odata.type"));
        Assert.Equal("agenda-1", vencido.Texto("agendaId"));
    }

    [Fact]
    public async Task Borra_QuitaLaNotificacion()
    {
        Assert.Equal(HttpStatusCode.NoContent, (await _cliente.DeleteAsync($"/notificaciones/{_acta.Id}")).StatusCode);

        // After the delete, only the vencido notice remains, and reading the deleted one answers
        // 404.
        Assert.Equal([_vencido.Id], (await _cliente.GetJson("/notificaciones")).Valores().Select(n => n.Texto("id")));
        Assert.Equal(HttpStatusCode.NotFound, (await _cliente.GetAsync($"/notificaciones/{_acta.Id}")).StatusCode);
    }
}
