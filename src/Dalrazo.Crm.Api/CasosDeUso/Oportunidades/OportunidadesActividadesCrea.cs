/*
 * Creates an activity attached to an opportunity from a DTO whose concrete type chooses between a
 * meeting and a manual entry. EjecutaAsync builds the matching domain entity with a fresh GUID id
 * and stamps it with the id of the user making the request. It then inserts it through the
 * activities repository and maps it back to a DTO. For manual entries it afterwards writes a
 * second, internal activity recording the change.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using AutoMapper;
using Microsoft.AspNetCore.OData.Query;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;
using AutoMapper.AspNet.OData;
using DTO = Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Dalrazo.Crm.Api.Abstracciones.Servicios;


namespace Dalrazo.Crm.Api.CasosDeUso.Oportunidades;

public class OportunidadesActividadesCrea : IOportunidadesActividadesCrea
{
    private readonly IRepositorioActividades _repositorio;
    private readonly IRepositorioUsuarios _repositorioUsuarios;
    private readonly IUsuarioDePeticion _usuarioDePeticion;
    private readonly IMapper _mapper;

    public OportunidadesActividadesCrea(IRepositorioActividades p_repositorio, IRepositorioUsuarios repositorioUsuarios, IUsuarioDePeticion usuarioDePeticion, IMapper mapper)
    {
        _repositorio = p_repositorio;
        _repositorioUsuarios = repositorioUsuarios;
        _usuarioDePeticion = usuarioDePeticion;
        _mapper = mapper;
    }

    public async Task<DTO.Actividad> EjecutaAsync(string id, DTO.Actividad actividad, CancellationToken cancellationToken = default)
    {
        string? v_agendaId = null;
        Actividad v_actividad;
        TipoCambio v_cambio;
        // The pattern match on the runtime DTO type decides both the entity class and the
        // TipoCambio; any other subtype throws NotImplementedException before anything is written.
        switch (actividad)
        {
            case DTO.ActividadReunion actividadReunion:
                v_actividad = new ActividadReunion()
                {
                    Id = Guid.NewGuid().ToString(),
                    Fecha = actividadReunion.Fecha,
                    OportunidadId = actividadReunion.OportunidadId,
                    AgendaId = actividadReunion.AgendaId,
                    Asunto = actividadReunion.Asunto,
                    Descripcion = actividadReunion.Descripcion,
                    Transcripcion = actividadReunion.Transcripcion,
                    Revisada = actividadReunion.Revisada,
                    CuentaId = actividadReunion.CuentaId,
                };

                v_cambio = TipoCambio.AltaReunion;
                // AgendaId is captured only in the meeting branch, so in the manual case it stays
                // null and the internal record below gets a null AgendaId.
                v_agendaId = actividadReunion.AgendaId;

                break;
            case DTO.ActividadManual actividadManual:
                v_actividad = new ActividadManual()
                {
                    Id = Guid.NewGuid().ToString(),
                    Fecha = actividadManual.Fecha,
                    OportunidadId = actividadManual.OportunidadId,
                    Asunto = actividadManual.Asunto,
                    Descripcion = actividadManual.Descripcion,
                    CuentaId = actividadManual.CuentaId,
                };
                v_cambio = TipoCambio.AltaManual;
                break;
            default:
                throw new NotImplementedException("Tipo de actividad no soportado");
        }


        // Ownership comes from the request user, not from the DTO, and must be set before the
        // insert so that it is stored with the entity.
        v_actividad.PerteneceAId = (await _usuarioDePeticion.DameUsuario()).Id;

        await _repositorio.InsertAsync(v_actividad, cancellationToken);

        // The result is mapped from the primary entity only; the internal record inserted
        // afterwards is not reflected in the returned DTO.
        var actividadDto = _mapper.Map<DTO.Actividad>(v_actividad);

        // Si el cambio es de tipo manual añado una actividad a la oportunidad con el cambio
        if (v_cambio == TipoCambio.AltaManual)
        {
            // This record points at the new activity through ActividadId and takes OportunidadId
            // from the route id, whereas the activity itself took OportunidadId from the DTO.
            var entidadActividadInterna = new ActividadInterna()
            {
                Id = Guid.NewGuid().ToString(),
                Fecha = DateTime.Now,
                PerteneceAId = v_actividad.PerteneceAId,
                AgendaId = v_agendaId,
                OportunidadId = id,
                ActividadId = v_actividad.Id,
                Cambio = v_cambio,
                Tipo = Entidad.TipoEntidad.ActividadInterna
            };
            await _repositorio.InsertAsync(entidadActividadInterna, cancellationToken);
        }

        return actividadDto;
    }
}
