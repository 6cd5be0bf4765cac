/*
 * Message-only exception type with no extra fields or behavior beyond Exception.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Excepciones.Modelos;

public class ExcepcionModeloYaExiste(string mensaje) : Exception(mensaje);
