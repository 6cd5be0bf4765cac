/*
 * Setting value DTO holding one integer month count.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class AjusteValor
{
    public int MesesActividad { get; set; }
}
