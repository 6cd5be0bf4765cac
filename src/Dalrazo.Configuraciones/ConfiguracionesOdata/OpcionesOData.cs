/*
 * Carries an OData EDM model, left null until configuration assigns one.
 */
using Microsoft.OData.Edm;

namespace Dalrazo.Configuraciones.ConfiguracionesOdata;

public class OpcionesOData
{
    public IEdmModel Modelo { get; set; } = null!;
}
