using AutoMapper;
using AutoMapper.AspNet.OData;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.Extensions.Logging;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Agendas;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Microsoft.EntityFrameworkCore;

namespace Dalrazo.Crm.Api.CasosDeUso.Agendas;

/// <summary>
/// Caso de uso que devuelve la lista de asistentes de una agenda.
/// </summary>
internal class AgendasAsistentesDameLista : IAgendasAsistentesDameLista
{
    
/// <summary>
/// Repositorio de Agendaes.
/// </summary>
private IRepositorioAgendas _repositorio;



/// <summary>
/// Usuario de petición.
/// </summary>
private IUsuarioDePeticion _usuarioDePeticion;


/// <summary>
/// Mapper
/// </summary>
private readonly IMapper _mapper;


/// <summary>
/// Constructor de AgendasAsistentesDameLista.
/// </summary>
/// <param name="p_repositorio">El objeto de acceso a datos de Agendaes.</param>
public AgendasAsistentesDameLista(IRepositorioAgendas p_repositorio, IUsuarioDePeticion p_usuarioDePeticion, IMapper p_mapper)
{
    _repositorio = p_repositorio;
    _usuarioDePeticion = p_usuarioDePeticion;
    _mapper = p_mapper;
}


/// <summary>
/// Ejecuta el caso de uso.
/// </summary>
/// <returns>Una lista de AgendasAsistentes.</returns>
public async Task<IQueryable<Abstracciones.Modelos.Dtos.Contacto>> EjecutaAsync(string id, ODataQueryOptions<Abstracciones.Modelos.Dtos.Contacto> query, CancellationToken cancellationToken = default)
{
    // The filter keeps only the AgendaReserva with this id and then flattens its Contactos. An
    // unknown id, or an agenda of another type, gives an empty result and no error. The OData
    // options apply to the Contacto DTO projection, so they are checked against DTO properties.
    return await _repositorio.Agenda.OfType<Abstracciones.Modelos.Dominio.AgendaReserva>().Where(agendaReserva => agendaReserva.Id == id).SelectMany(agendaReserva => agendaReserva.Contactos).GetQueryAsync(_mapper, query);
}

}
