/*
 * Lists activities by handing the whole activity set from the repository to GetQueryAsync, which
 * applies the caller's OData options through the AutoMapper mapping. No filter or ordering is
 * added here.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using AutoMapper.AspNet.OData;
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Actividades;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;

namespace Dalrazo.Crm.Api.CasosDeUso.Actividades;

internal class ActividadesDameLista : IActividadesDameLista
{
    private readonly IRepositorioActividades _repositorio;
    private readonly IMapper _mapper;

    public ActividadesDameLista(
        IRepositorioActividades repositorio,
        IMapper mapper)
    {
        _repositorio = repositorio;
        _mapper = mapper;
    }

    public async Task<IQueryable<Actividad>> EjecutaAsync(ODataQueryOptions<Actividad> query,
        CancellationToken cancellationToken = default)
    {
        // The repository set is passed without any restriction, so filtering, ordering and paging
        // come only from the OData options in query.
        return await _repositorio.Actividades.GetQueryAsync(_mapper, query);
    }

}
