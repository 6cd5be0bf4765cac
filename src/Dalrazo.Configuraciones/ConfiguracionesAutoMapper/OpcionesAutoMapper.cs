/*
 * Holds AutoMapper profiles; the array starts empty rather than null until configuration replaces
 * it.
 */
using AutoMapper;

namespace Dalrazo.Configuraciones.ConfiguracionesAutoMapper;

public class OpcionesAutoMapper
{
    public Profile[] Perfiles { get; set; } = [];
}
