/*
 * Action filter that checks each bound ODataQueryOptions argument against Permitidos before the
 * action runs. It builds ODataValidationSettings from Permitidos, calls Validate, and on
 * ODataException sets context.Result, which makes MVC short-circuit and skip the action.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Query.Validator;
using Microsoft.OData;

namespace Dalrazo.OData.Atributos;

/// <summary>
/// Responde 400 a una petición que usa una opción de consulta OData no permitida en la acción.
/// </summary>
public class FiltrosODataAttribute(AllowedQueryOptions permitidos = AllowedQueryOptions.All) : ActionFilterAttribute
{
    /// <summary>
    /// Defaults to AllowedQueryOptions.All; e.g. with Permitidos set to Filter | Top, $filter and
    /// $top pass while a request with $orderby fails validation.
    /// </summary>
    public AllowedQueryOptions Permitidos { get; set; } = permitidos;

    public override void OnActionExecuting(ActionExecutingContext context)
    {
        // OfType drops null arguments and anything that is not a query-options object, so actions
        // without one pass untouched.
        foreach (var opciones in context.ActionArguments.Values.OfType<ODataQueryOptions>())
        {
            try
            {
                // Settings are rebuilt for each argument, leaving every other validation limit at
                // its default.
                opciones.Validate(new ODataValidationSettings { AllowedQueryOptions = Permitidos });
            }
            catch (ODataException excepcion)
            {
                // The loop continues after a failure, so with several query-option arguments the
                // last failing one's message is the one returned.
                context.Result = new BadRequestObjectResult(excepcion.Message);
            }
        }
    }
}
