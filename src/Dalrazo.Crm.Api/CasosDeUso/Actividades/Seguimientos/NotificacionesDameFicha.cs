/*
 * Loads a single notification by id and shapes it with the caller's OData query options through
 * the AutoMapper mapping. The id filter runs against the repository's notification set, the query
 * options and the mapping are applied next, and the first result is taken. An empty result becomes
 * NoExisteException, so callers get either a notification or that exception.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using AutoMapper.AspNet.OData;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.EntityFrameworkCore;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Notificaciones;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;

namespace Dalrazo.Crm.Api.CasosDeUso.Actividades.Seguimientos;

internal class NotificacionesDameFicha : INotificacionesDameFicha
{
    private readonly IRepositorioNotificaciones _repositorio;
    private readonly IUsuarioDePeticion _usuarioDePeticion;
    private readonly IMapper _mapper;

    public NotificacionesDameFicha(
        IRepositorioNotificaciones repositorio,
        IUsuarioDePeticion usuarioDePeticion,
        IMapper mapper)
    {
        _repositorio = repositorio;
        _usuarioDePeticion = usuarioDePeticion;

        _mapper = mapper;
    }

    public async Task<Notificacion> EjecutaAsync(string id, ODataQueryOptions<Notificacion> query, CancellationToken cancellationToken = default)
    {
        // The id filter comes before GetQuery, so the OData options and the mapping only see the
        // matching row. FirstOrDefaultAsync yields null when no row has that id or when the OData
        // filter excludes it.
        var notificacion = await _repositorio.Notificaciones
            .Where(notificacion => notificacion.Id == id)
            .GetQuery(_mapper, query)
            .FirstOrDefaultAsync();

        // Turns the null from FirstOrDefaultAsync into NoExisteException, so a missing
        // notification is reported as an exception rather than as a null return.
        if (notificacion is null)
        {
            throw new NoExisteException("No existe la notificación");
        }

        return notificacion;
    }

}
