/*
 * Turns NoPermitidoException from MVC actions into 403 responses; every exception reaching the
 * filter is logged, and any other type is left unhandled because Result stays null.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Dalrazo.CasosDeUso.Excepciones;


namespace Dalrazo.Crm.Api.Filtros.Excepciones;

public class FiltroDeExcepcionNoPermitido(IHostEnvironment _hostEnvironment,
                                          ILogger<FiltroDeExcepcionNoPermitido> _logger)
                               : IExceptionFilter
{
    public void OnException(ExceptionContext context)
    {
        _logger.LogError(context.Exception, context.Exception.Message);

        if (context.Exception is NoPermitidoException)
        {
            // A plain ObjectResult carries the 403 status with a text body: ToString() in
            // Development, Message elsewhere.
            context.Result = new ObjectResult(_hostEnvironment.IsDevelopment() ? context.Exception.ToString() : context.Exception.Message)
            {
                StatusCode = StatusCodes.Status403Forbidden
            };
        }
    }
}
