using AutoMapper;
using AutoMapper.AspNet.OData;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.EntityFrameworkCore;
using Dalrazo.Crm.Api.Abstracciones.CasosDeUso.Oportunidades;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Dalrazo.CasosDeUso.Excepciones;
using System.Security.Cryptography;
using DTO = Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.CasosDeUso.Oportunidades;

// Esta clase implementa la interfaz IOportunidadesActualiza
internal class OportunidadesActualiza : IOportunidadesActualiza
{
    // Declaración de campos privados para los repositorios, el mapper y el usuario de la petición
    private readonly IRepositorioOportunidades _repositorioOportunidades;
    private readonly IRepositorioActividades _repositorioActividades;
    private readonly IUsuarioDePeticion _usuarioDePeticion;
    private readonly IRepositorioAjustes _repositorioAjustes;
    private readonly IMapper _mapper;

    // Constructor que recibe los repositorios, el mapper y el usuario de la petición como parámetros
    public OportunidadesActualiza(IRepositorioOportunidades p_repositorioOportunidades, IMapper mapper, IRepositorioActividades p_repositorioActividades, IUsuarioDePeticion p_usuarioDePeticion, IRepositorioAjustes p_repositorioAjustes)
    {
        _repositorioOportunidades = p_repositorioOportunidades;
        _mapper = mapper;
        _repositorioActividades = p_repositorioActividades;
        _usuarioDePeticion = p_usuarioDePeticion;
        _repositorioAjustes = p_repositorioAjustes;
    }

    // Implementación del método EjecutaAsync
    public async Task<DTO.Oportunidad> EjecutaAsync(string id, DTO.Oportunidad oportunidadPeticion, CancellationToken cancellationToken = default)
    {
        // Busca la oportunidad en la base de datos
        var oportunidadAct = await _repositorioOportunidades.FindAsync(id, cancellationToken);

        // Si la oportunidad no existe, lanza un error
        if (oportunidadAct == null)
            throw new NoExisteException($"La oportunidad no existe.");

        // Si la oportunidad está dada de baja, lanza un error
        if (oportunidadAct.EsBaja())
            throw new Exception($"La oportunidad no se puede actualizar porque está dada de baja.");

        // Guarda la etapa anterior
        var etapaIdAnterior = oportunidadAct.EtapaId;

        // Actualiza los campos de la oportunidad
        oportunidadAct.Titulo = oportunidadPeticion.Titulo;
        // These fields are overwritten wholesale, so a null in the request clears the stored
        // value.
        oportunidadAct.Descripcion = oportunidadPeticion.Descripcion;
        oportunidadAct.Fecha = oportunidadPeticion.Fecha;
        oportunidadAct.EtapaId = oportunidadPeticion.EtapaId;
        oportunidadAct.ValorEconomico = oportunidadPeticion.ValorEconomico;
        // Any update sets UltimaActividad to today's local date, whatever actually changed.
        oportunidadAct.UltimaActividad = DateOnly.FromDateTime(DateTime.Now);

        await _repositorioOportunidades.UpdateAsync(oportunidadAct, cancellationToken);

        // Mapped right after saving and before the change activities are written, so the returned
        // DTO does not include them.
        var actDto = _mapper.Map<DTO.Oportunidad>(oportunidadAct);

        // Creo la actividad por el cambio.
        var v_usuarioPeticion = (await _usuarioDePeticion.DameUsuario()).Id;

        // A metadata change activity is always recorded, even when no field actually changed.
        var cambio = new ActividadInterna()
        {
            Id = Guid.NewGuid().ToString(),
            Fecha = DateTime.Now,
            PerteneceAId = v_usuarioPeticion,
            OportunidadId = id,
            Cambio = TipoCambio.MetadatosOportunidad,
            Tipo = Entidad.TipoEntidad.ActividadMetadatos,
        };

        await _repositorioActividades.InsertAsync(cambio, cancellationToken);

        // The comparison is null-aware, so going from no stage to one, or from one to none, also
        // counts as a stage change.
        if (etapaIdAnterior != oportunidadPeticion.EtapaId)
        {
            // This is recorded in addition to the metadata activity, so a stage change produces
            // two activities with the same user and opportunity.
            var cambioEtapa = new ActividadCambioEtapa()
            {
                Id = Guid.NewGuid().ToString(),
                Fecha = DateTime.Now,
                PerteneceAId = v_usuarioPeticion,
                OportunidadId = id,
                EtapaAnteriorId = etapaIdAnterior,
                EtapaNuevaId = oportunidadPeticion.EtapaId,
                Tipo = Entidad.TipoEntidad.ActividadCambioEtapa,
            };
            await _repositorioActividades.InsertAsync(cambioEtapa, cancellationToken);
        }

        return actDto;
    }
}
