using AutoMapper;
using AutoMapper.AspNet.OData;
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Agendas;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;


namespace Dalrazo.Crm.Api.CasosDeUso.Agendas;

/// <summary>
/// Caso de uso que devuelve la lista de agendas.
/// </summary>
internal class AgendasDameLista : IAgendasDameLista
{
    /// <summary>
    /// Repositorio de agenda.
    /// </summary>
    private IRepositorioAgendas _repositorio;
    
    /// <summary>
    /// Mapper
    /// </summary>
    private readonly IMapper _mapper;


    /// <summary>
    /// Usuario de petición.
    /// </summary>
    private Abstracciones.Servicios.IUsuarioDePeticion _usuarioDePeticion;

    /// <summary>
    /// Constructor de <see cref="AgendasDameLista" />
    /// </summary>
    /// <param name="repositorio">El repositorio que gestionará la obtención de datos.</param>
    /// <param name="mapper">El mapper que gestionará la transformación de objetos.</param>
    public AgendasDameLista(IRepositorioAgendas repositorio, IMapper mapper, Abstracciones.Servicios.IUsuarioDePeticion
    usuarioDePeticion)
    {
        _repositorio = repositorio;
        _mapper = mapper;
        _usuarioDePeticion = usuarioDePeticion;
        
    }
    
    /// <summary>
    /// Método que ejecuta el caso de uso.
    /// </summary>
    /// <returns>Una lista de agendas.</returns>
    public async Task<IQueryable<Abstracciones.Modelos.Dtos.Agenda>> EjecutaAsync(ODataQueryOptions<Abstracciones.Modelos.Dtos.Agenda> query, CancellationToken cancellationToken = default)
    {
        // There is no filter, so the whole Agenda set of every type is projected to the DTO. The
        // OData options ($filter, $orderby, $top, $skip) are the only thing that narrows or orders
        // the result, and they are checked against DTO properties.
        return await _repositorio.Agenda.GetQueryAsync(_mapper, query);
    }
}
