/*
 * Database settings: the provider kind, its connection string, and a migrations assembly name
 * keyed by provider kind.
 */
namespace Dalrazo.Configuraciones.ConfiguracionesContextoBd;

public class OpcionesContextoBd
{
    public enum TipoBd
    {
        Oracle,
        Sqlite
    }

    public TipoBd Tipo { get; set; }
    public string CadenaConexion { get; set; } = null!;
    public Dictionary<TipoBd, string> EnsambladosDeMigracion { get; set; } = [];
}
