/*
 * Value object for a setting, holding one integer month count.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

public class ValorAjuste
{
    public int MesesActividad { get; set; }
}
