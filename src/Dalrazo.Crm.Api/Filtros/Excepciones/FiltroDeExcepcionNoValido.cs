/*
 * Turns invalid-parameter exceptions from MVC actions into 400 responses: every exception is
 * logged first, then only ParametrosIncorrectosException and ExcepcionModeloNoValido receive a
 * BadRequestObjectResult, which handles them.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Dalrazo.CasosDeUso.Excepciones;


namespace Dalrazo.Crm.Api.Filtros.Excepciones;

public class FiltroDeExcepcionNoValido(IHostEnvironment _hostEnvironment,
                                       ILogger<FiltroDeExcepcionNoValido> _logger)
                               : IExceptionFilter
{
    public void OnException(ExceptionContext context)
    {
        _logger.LogError(context.Exception, context.Exception.Message);

        if (context.Exception is ParametrosIncorrectosException || 
            context.Exception is Abstracciones.Excepciones.Modelos.ExcepcionModeloNoValido)
        {
            // In Development the body includes type and stack trace via ToString(); otherwise just
            // Message.
            context.Result = new BadRequestObjectResult(_hostEnvironment.IsDevelopment() ? context.Exception.ToString() : context.Exception.Message);
        }
    }
}
