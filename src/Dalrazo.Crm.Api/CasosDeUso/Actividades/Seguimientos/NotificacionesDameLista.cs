/*
 * Lists notifications with the newest Fecha first, then applies the caller's OData options through
 * the AutoMapper mapping. The request user is resolved before the query is built, although the
 * result is not used.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using AutoMapper.AspNet.OData;
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Notificaciones;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;

namespace Dalrazo.Crm.Api.CasosDeUso.Actividades.Seguimientos;

internal class NotificacionesDameLista : INotificacionesDameLista
{
    private readonly IRepositorioNotificaciones _repositorio;
    private readonly IUsuarioDePeticion _usuarioDePeticion;
    private readonly IMapper _mapper;

    public NotificacionesDameLista(
        IRepositorioNotificaciones repositorio,
        IUsuarioDePeticion usuarioDePeticion,
        IMapper mapper)
    {
        _repositorio = repositorio;
        _usuarioDePeticion = usuarioDePeticion;

        _mapper = mapper;
    }

    public async Task<IQueryable<Notificacion>> EjecutaAsync(ODataQueryOptions<Notificacion> query, CancellationToken cancellationToken = default)
    {
        // The user is awaited and then discarded. If this call throws, the listing stops before
        // the repository is queried.
        await _usuarioDePeticion.DameUsuario();

        // The descending Fecha order is applied before GetQueryAsync, so it sets the starting
        // order that the OData options work on.
        return await _repositorio.Notificaciones
            .OrderByDescending(notificacion => notificacion.Fecha)
            .GetQueryAsync(_mapper, query);
    }

}
