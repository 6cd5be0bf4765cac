/*
 * Loads a single activity by id and shapes it with the caller's OData query options through the
 * AutoMapper mapping. The id filter runs against the repository's activity set, the query options
 * and the mapping are applied next, and the first result is taken. An empty result becomes
 * NoExisteException, so callers get either an activity or that exception.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using AutoMapper.AspNet.OData;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.EntityFrameworkCore;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Actividades;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;

namespace Dalrazo.Crm.Api.CasosDeUso.Actividades;

internal class ActividadesDameFicha : IActividadesDameFicha
{
    private readonly IRepositorioActividades _repositorio;
    private readonly IUsuarioDePeticion _usuarioDePeticion;
    private readonly IMapper _mapper;

    public ActividadesDameFicha(
        IRepositorioActividades repositorio,
        IUsuarioDePeticion usuarioDePeticion,
        IMapper mapper)
    {
        _repositorio = repositorio;
        _usuarioDePeticion = usuarioDePeticion;

        _mapper = mapper;
    }

    public async Task<Actividad> EjecutaAsync(string id, ODataQueryOptions<Actividad> query,
        CancellationToken cancellationToken = default)
    {
        // The id filter comes before GetQuery, so the OData options and the mapping only see the
        // matching row. FirstOrDefaultAsync yields null when no row has that id or when the OData
        // filter excludes it.
        var entidad = await _repositorio.Actividades
            .Where(actividad => actividad.Id == id)
            .GetQuery(_mapper, query)
            .FirstOrDefaultAsync();

        // Turns the null from FirstOrDefaultAsync into NoExisteException, so a missing activity is
        // reported as an exception rather than as a null return.
        if (entidad is null)
        {
            throw new NoExisteException("No existe la actividad");
        }

        return entidad;
    }

}
