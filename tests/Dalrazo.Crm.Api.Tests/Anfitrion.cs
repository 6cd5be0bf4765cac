/*
 * Hosts the API in memory for the tests, giving each fixture instance its own SQLite file and
 * bearer-token settings. It hands out HttpClients that carry a signed token for a given email. The
 * Json helpers read responses and fail the test with the status and body when a call doesn't
 * succeed. Tests that wait on background services poll with Espera, and Inserta writes entities
 * straight through the database context.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Dalrazo.Crm.Api.Tests;

/// <summary>
/// La API en un host de pruebas, con su propio fichero SQLite y una clave de firma para los tokens.
/// </summary>
public class Anfitrion : WebApplicationFactory<Program>
{
    public const string Admin = "admin@crm.local";
    public const string AdminId = "0C1A4E5B-7D2F-4A8B-9E3C-1F6D8B2A4C70";
    private const string Emisor = "dotnet-user-jwts";
    private const string Audiencia = "crm-pruebas";
    /// <summary>
    /// Fixed 32-byte symmetric key; the host is given the same key in base64, so tokens signed with
    /// it validate.
    /// </summary>
    private static readonly byte[] Clave = Enumerable.Range(1, 32).Select(b => (byte)b).ToArray();

    /// <summary>
    /// A fresh temporary file per instance, unless a test sets Bd itself, for example to reopen a
    /// database that was kept.
    /// </summary>
    public string Bd { get; init; } = Path.Combine(Path.GetTempPath(), $"crm-{Guid.NewGuid():N}.db");

    /// <summary>Deja el fichero de la base de datos al parar el host, para arrancar otro sobre él.</summary>
    public bool ConservaBd { get; init; }

    /// <summary>Ajustes del host que una prueba da antes de su primera petición.</summary>
    public Dictionary<string, string?> Ajustes { get; } = [];

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        var configuracion = new Dictionary<string, string?>
        {
            ["ContextoBd:CadenaConexion"] = $"Data Source={Bd}",
            ["Authentication:Schemes:Bearer:ValidIssuer"] = Emisor,
            ["Authentication:Schemes:Bearer:ValidAudiences:0"] = Audiencia,
            ["Authentication:Schemes:Bearer:SigningKeys:0:Issuer"] = Emisor,
            ["Authentication:Schemes:Bearer:SigningKeys:0:Value"] = Convert.ToBase64String(Clave),
        };
        // Settings supplied by a test overwrite the defaults above key by key, and they only take
        // effect if filled in before the host is first built.
        foreach (var ajuste in Ajustes)
        {
            configuracion[ajuste.Key] = ajuste.Value;
        }

        builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(configuracion));
    }

    public HttpClient Cliente(string email = Admin)
    {
        var cliente = CreateClient();
        cliente.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token(email));
        return cliente;
    }

    /// <summary>
    /// Issuer and audience match the values configured for the Bearer scheme; the email goes into
    /// both unique_name and sub.
    /// </summary>
    public static string Token(string email) => new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
    {
        Issuer = Emisor,
        Audience = Audiencia,
        Subject = new ClaimsIdentity([new Claim("unique_name", email), new Claim("sub", email)]),
        Expires = DateTime.UtcNow.AddHours(1),
        SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Clave), SecurityAlgorithms.HmacSha256),
    });

    public override async ValueTask DisposeAsync()
    {
        await base.DisposeAsync();
        // Pooled SQLite connections keep the file open, so the pools are cleared before the files
        // are deleted.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        // The -wal and -shm files are SQLite's write-ahead-log companions of the database file.
        foreach (var fichero in ConservaBd ? [] : new[] { Bd, Bd + "-wal", Bd + "-shm" })
        {
            File.Delete(fichero);
        }
    }

    /// <summary>
    /// Espera a que se cumpla una condición, como mucho el tiempo dado (los servicios trabajan por pasadas).
    /// </summary>
    public static async Task Espera(Func<Task<bool>> condicion, int segundos = 20)
    {
        var limite = DateTime.UtcNow.AddSeconds(segundos);
        // The condition is checked first and then every 200 ms; once the limit has passed, the
        // test fails with an assertion.
        while (!await condicion())
        {
            Assert.True(DateTime.UtcNow < limite, "El servicio no hizo su pasada a tiempo.");
            await Task.Delay(200);
        }
    }

    public async Task Inserta<TEntidad>(TEntidad entidad)
        where TEntidad : class
    {
        // A new scope supplies its own context instance, which is disposed once the entity is
        // saved.
        using var scope = Services.CreateScope();
        var contexto = scope.ServiceProvider.GetRequiredService<Dalrazo.Crm.Api.Contextos.ContextoCrm>();
        contexto.Add(entidad);
        await contexto.SaveChangesAsync();
    }
}

public static class Json
{
    public static async Task<JsonElement> LeeAsync(this HttpResponseMessage respuesta)
    {
        var texto = await respuesta.Content.ReadAsStringAsync();
        // The message carries the status code and the body, so a failing call shows why it failed.
        Assert.True(respuesta.IsSuccessStatusCode, $"{(int)respuesta.StatusCode}: {texto}");
        return JsonDocument.Parse(texto).RootElement;
    }

    public static async Task<JsonElement> GetJson(this HttpClient cliente, string ruta) =>
        await (await cliente.GetAsync(ruta)).LeeAsync();

    public static async Task<JsonElement> PostJson(this HttpClient cliente, string ruta, object cuerpo) =>
        await (await cliente.PostAsJsonAsync(ruta, cuerpo)).LeeAsync();

    public static async Task<JsonElement> PutJson(this HttpClient cliente, string ruta, object cuerpo) =>
        await (await cliente.PutAsJsonAsync(ruta, cuerpo)).LeeAsync();

    /// <summary>
    /// GetProperty throws when the member is missing; use Opcional for members that may be absent.
    /// </summary>
    public static string Texto(this JsonElement elemento, string nombre) => elemento.GetProperty(nombre).GetString()!;

    public static string? Opcional(this JsonElement elemento, string nombre) =>
        elemento.TryGetProperty(nombre, out var valor) ? valor.GetString() : null;

    public static JsonElement[] Valores(this JsonElement elemento) => elemento.GetProperty("value").EnumerateArray().ToArray();
}
