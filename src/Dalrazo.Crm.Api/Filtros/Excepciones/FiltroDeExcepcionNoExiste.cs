/*
 * Turns not-found exceptions from MVC actions into 404 responses: every exception is logged, but
 * only NoExisteException and ExcepcionModeloNoExiste get a result, and setting it marks them
 * handled.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Dalrazo.CasosDeUso.Excepciones;


namespace Dalrazo.Crm.Api.Filtros.Excepciones;

public class FiltroDeExcepcionNoExiste(IHostEnvironment _hostEnvironment,
                                       ILogger<FiltroDeExcepcionNoExiste> _logger)
                               : IExceptionFilter
{
    public void OnException(ExceptionContext context)
    {
        _logger.LogError(context.Exception, context.Exception.Message);

        if (context.Exception is NoExisteException ||
            context.Exception is Abstracciones.Excepciones.Modelos.ExcepcionModeloNoExiste)
        {
            // The body is ToString() with type and stack trace in Development, and only Message
            // elsewhere.
            context.Result = new NotFoundObjectResult(_hostEnvironment.IsDevelopment() ? context.Exception.ToString() : context.Exception.Message);
        }
    }
}
