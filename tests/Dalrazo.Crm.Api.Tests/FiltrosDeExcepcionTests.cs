/*
 * Tests the exception filters directly, without HTTP. Each case builds a filter with an
 * environment named Production and hands it an ExceptionContext holding one exception. The filter
 * must then set an ObjectResult with its own status code and the exception message as the body. If
 * the exception is of a type it does not handle, it must leave Result unset.
 */
using Dalrazo.Crm.Api.Abstracciones.Excepciones.Modelos;
using Dalrazo.Crm.Api.Filtros.Excepciones;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Hosting.Internal;
using Microsoft.Extensions.Logging.Abstractions;

namespace Dalrazo.Crm.Api.Tests;

/// <summary>
/// Las excepciones de modelo no las lanza aún ningún caso de uso: se prueban sobre los filtros.
/// </summary>
public class FiltrosDeExcepcionTests
{
    private static readonly HostingEnvironment Produccion = new() { EnvironmentName = "Production" };

    /// <summary>
    /// The last case pairs the YaExiste filter with a NoExiste exception. Its null code means the
    /// filter must not respond at all.
    /// </summary>
    public static TheoryData<IExceptionFilter, Exception, int?> Casos => new()
    {
        { new FiltroDeExcepcionNoExiste(Produccion, NullLogger<FiltroDeExcepcionNoExiste>.Instance), new ExcepcionModeloNoExiste("no existe"), 404 },
        { new FiltroDeExcepcionNoValido(Produccion, NullLogger<FiltroDeExcepcionNoValido>.Instance), new ExcepcionModeloNoValido("no válido"), 400 },
        { new FiltroDeExcepcionYaExiste(Produccion, NullLogger<FiltroDeExcepcionYaExiste>.Instance), new ExcepcionModeloYaExiste("ya existe"), 400 },
        { new FiltroDeExcepcionYaExiste(Produccion, NullLogger<FiltroDeExcepcionYaExiste>.Instance), new ExcepcionModeloNoExiste("otra"), null },
    };

    [Theory]
    [MemberData(nameof(Casos))]
    public void CadaFiltroRespondeASuExcepcionConSuCodigoYSoloAEsa(IExceptionFilter filtro, Exception excepcion, int? codigo)
    {
        // ExceptionContext needs an ActionContext, built here from empty HTTP, route and
        // descriptor objects, plus an empty filter list.
        var contexto = new ExceptionContext(new ActionContext(new DefaultHttpContext(), new RouteData(), new ActionDescriptor()), [])
        {
            Exception = excepcion
        };

        filtro.OnException(contexto);

        var resultado = contexto.Result as ObjectResult;
        // When Result stays null, resultado?.StatusCode is also null, which is what makes the null
        // case match.
        Assert.Equal(codigo, resultado?.StatusCode);
        if (codigo is not null)
        {
            Assert.Equal(excepcion.Message, resultado!.Value);
        }
    }
}
