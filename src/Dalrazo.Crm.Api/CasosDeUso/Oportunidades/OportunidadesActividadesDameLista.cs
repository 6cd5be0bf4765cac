/*
 * Returns the activities of one opportunity as a query shaped by OData options: opportunities are
 * filtered by id, their Actividades collections are flattened with SelectMany, and GetQueryAsync
 * applies the options and projects to DTOs with AutoMapper.
 */
using AutoMapper;
using AutoMapper.AspNet.OData;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using DTO = Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.Servicios;


namespace Dalrazo.Crm.Api.CasosDeUso.Oportunidades;

internal class OportunidadesActividadesDameLista : IOportunidadesActividadesDameLista
{
    private readonly IRepositorioOportunidades _repositorio;
    private readonly IUsuarioDePeticion _usuarioDePeticion;
    private readonly IMapper _mapper;

    public OportunidadesActividadesDameLista(IRepositorioOportunidades repositorio, IUsuarioDePeticion usuarioDePeticion, IMapper mapper)
    {
        _repositorio = repositorio;
        _usuarioDePeticion = usuarioDePeticion;
        _mapper = mapper;
    }

    public async Task<IQueryable<DTO.Actividad>> EjecutaAsync(string id, ODataQueryOptions<DTO.Actividad> query, CancellationToken cancellationToken = default)
    {
        // An unknown id yields an empty sequence rather than an error, because the filter simply
        // matches no opportunity.
        var actividades = _repositorio.Oportunidades
          .Where(oportunidad => oportunidad.Id == id)
          .SelectMany(oportunidad => oportunidad.Actividades);

        return await actividades.GetQueryAsync(_mapper, query);
    }


}
