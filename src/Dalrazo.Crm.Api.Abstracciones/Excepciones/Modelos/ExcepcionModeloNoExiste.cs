/*
 * Message-only exception type adding no state beyond the Exception base.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Excepciones.Modelos;

public class ExcepcionModeloNoExiste(string mensaje) : Exception(mensaje);
