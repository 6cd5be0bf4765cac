/*
 * Holds an Ollama server URL, a model name and an interval.
 */
namespace Dalrazo.Crm.Api.Configuracion;

public class OpcionesCreacionActas
{
    public string UrlOllama { get; set; }
    public string Modelo { get; set; }
    public TimeSpan Intervalo { get; set; }
}
