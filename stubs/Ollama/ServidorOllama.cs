// Stand-in for the Ollama server, a language-model server that can't be had here. It answers
// POST /api/generate the way Ollama streams it (NDJSON lines, the last one with done: true); the
// text is built from the prompt it receives (the minutes of a meeting from its transcription). No model.
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Ollama;

public static class ServidorOllama
{
    public const string UrlPorDefecto = "http://127.0.0.1:11434";

    public static void Main(string[] args) => Crea(args).Run();

    public static WebApplication Crea(string[] args)
    {
        var builder = WebApplication.CreateSlimBuilder(args);
        if (builder.Configuration["urls"] is null)
        {
            builder.WebHost.UseUrls(UrlPorDefecto);
        }

        var app = builder.Build();
        app.MapPost("/api/generate", async (HttpContext contexto) =>
        {
            var peticion = await JsonSerializer.DeserializeAsync<JsonElement>(contexto.Request.Body);
            var modelo = peticion.TryGetProperty("model", out var m) ? m.GetString() : "";
            contexto.Response.ContentType = "application/x-ndjson";
            var palabras = Acta(peticion.GetProperty("prompt").GetString() ?? "").Split(' ');
            for (var i = 0; i <= palabras.Length; i++)
            {
                var fin = i == palabras.Length;
                var linea = JsonSerializer.Serialize(new Dictionary<string, object?>
                {
                    ["model"] = modelo,
                    ["created_at"] = DateTime.UtcNow,
                    ["response"] = fin ? "" : (i == 0 ? "" : " ") + palabras[i],
                    ["done"] = fin,
                    ["done_reason"] = fin ? "stop" : null,
                });
                await contexto.Response.WriteAsync(linea + "\n");
                await contexto.Response.Body.FlushAsync();
            }
        });
        return app;
    }

    /// <summary>
    /// El acta que corresponde al prompt de CreacionActas: fecha, horas, asunto y transcripción.
    /// </summary>
    public static string Acta(string prompt)
    {
        var cuando = Regex.Match(prompt, @"El día (\S+) entre las (\S+) y las (\S+),");
        var asunto = Regex.Match(prompt, "lo siguiente: \"(.*?)\"\\.", RegexOptions.Singleline).Groups[1].Value;
        var transcripcion = Regex.Match(prompt, "Transcripción: \"(.*?)\"\\s*(\"\\s*)?$", RegexOptions.Singleline).Groups[1].Value.Trim();
        return cuando.Success
            ? $"Acta de la reunión del {cuando.Groups[1].Value}, de {cuando.Groups[2].Value} a {cuando.Groups[3].Value}. Asunto: {asunto}. Resumen: {transcripcion}"
            : $"Resumen: {prompt.Trim()}";
    }
}
