/*
 * Change kinds; implicit values run 0 to 9 in declaration order, so reordering renumbers them.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public enum TipoCambio
{
    Crear,
    Creado,
    Añadir,
    Eliminado,
    Baja,
    MetadatosOportunidad,
    AltaReunion,
    AltaManual,
    Generada,
    ReunionRevisada
}
