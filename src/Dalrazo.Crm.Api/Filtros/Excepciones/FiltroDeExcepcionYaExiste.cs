/*
 * Turns ExcepcionModeloYaExiste from MVC actions into a 400 Bad Request; like the sibling filters
 * it logs every exception and leaves unmatched types unhandled.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;


namespace Dalrazo.Crm.Api.Filtros.Excepciones;

public class FiltroDeExcepcionYaExiste(IHostEnvironment _hostEnvironment,
                                       ILogger<FiltroDeExcepcionYaExiste> _logger)
                               : IExceptionFilter
{
    public void OnException(ExceptionContext context)
    {
        _logger.LogError(context.Exception, context.Exception.Message);

        if (context.Exception is Abstracciones.Excepciones.Modelos.ExcepcionModeloYaExiste)
        {
            // Duplicate entries answer 400, not 404; the body is ToString() in Development,
            // Message elsewhere.
            context.Result = new BadRequestObjectResult(_hostEnvironment.IsDevelopment() ? context.Exception.ToString() : context.Exception.Message);
        }
    }
}
