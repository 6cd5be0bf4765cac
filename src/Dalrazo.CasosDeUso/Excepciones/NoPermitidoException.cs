/*
 * Message-only exception; UsuarioDePeticion throws it when the request's user cannot be resolved.
 */
namespace Dalrazo.CasosDeUso.Excepciones;

public class NoPermitidoException(string mensaje) : Exception(mensaje);
