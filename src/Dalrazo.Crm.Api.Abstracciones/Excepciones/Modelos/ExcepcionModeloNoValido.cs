/*
 * Message-only exception type; only the message distinguishes one instance from another.
 */
namespace Dalrazo.Crm.Api.Abstracciones.Excepciones.Modelos;

public class ExcepcionModeloNoValido(string mensaje) : Exception(mensaje);
