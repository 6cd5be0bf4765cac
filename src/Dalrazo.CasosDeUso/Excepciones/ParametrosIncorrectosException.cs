/*
 * Message-only exception type adding no fields or behavior beyond Exception.
 */
namespace Dalrazo.CasosDeUso.Excepciones;

public class ParametrosIncorrectosException(string mensaje) : Exception(mensaje);
