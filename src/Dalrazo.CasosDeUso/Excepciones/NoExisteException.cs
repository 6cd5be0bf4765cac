/*
 * Message-only exception; adds no state or behavior beyond the Exception base.
 */
namespace Dalrazo.CasosDeUso.Excepciones;

public class NoExisteException(string mensaje) : Exception(mensaje);
