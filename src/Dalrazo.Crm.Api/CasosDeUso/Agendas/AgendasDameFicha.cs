using AutoMapper;
using AutoMapper.AspNet.OData;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Agendas;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.CasosDeUso.Agendas;

/// <summary>
/// Caso de uso que devuelve la ficha de un agenda.
/// </summary>
internal class AgendasDameFicha : IAgendasDameFicha
{
    /// <summary>
    /// Repositorio con los agenda.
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
    /// Constructor de <see cref="AgendasDameFicha" />
    /// <param name="repositorio">El repositorio que gestionará la obtención de datos.</param>
    /// <param name="mapper">El mapper que gestionará la transformación de objetos.</param>
    /// </summary>
    public AgendasDameFicha(IRepositorioAgendas repositorio, IMapper mapper, Abstracciones.Servicios.IUsuarioDePeticion
    usuarioDePeticion)
    {
        _repositorio = repositorio;
        _mapper = mapper;
        _usuarioDePeticion = usuarioDePeticion;
    }

    /// <summary>
    /// Método que ejecuta el caso de uso.
    /// </summary>
    /// <param name="id">Id de la agenda que se desea consultar.</param>
    /// <returns>La ficha de la agenda.</returns>
    public async Task<Abstracciones.Modelos.Dtos.Agenda> EjecutaAsync(string id, ODataQueryOptions<Abstracciones.Modelos.Dtos.Agenda> query, CancellationToken cancellationToken = default)
    {
        // The OData options, such as $select or $expand, shape the mapped query before
        // FirstOrDefaultAsync, which reads at most one row. Unlike the asistentes queries, this
        // lookup covers every agenda type and not only AgendaReserva.
        var agenda = await _repositorio.Agenda.Where(agenda => agenda.Id == id).GetQuery(_mapper, query).FirstOrDefaultAsync(cancellationToken);
        if (agenda == null)
        {
            // A missing id raises a plain Exception here, not NoExisteException. Callers that tell
            // "not found" apart by exception type will not see it as such.
            throw new Exception("No existe la agenda");
        }
        return agenda;
    }
}
