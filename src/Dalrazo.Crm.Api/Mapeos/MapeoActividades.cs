/*
 * Registers AutoMapper maps that turn domain activity objects into their transport objects. Each
 * activity kind has two maps to its transport type: one from the kind itself and one from the base
 * Actividad type, which casts the source down to reach the kind's own members. The base map to
 * AbDto.Actividad uses Include so that mapping a base-typed value picks the map for its runtime
 * kind. Every map copies the shared Id, Fecha, OportunidadId, PerteneceAId and the Usuario's
 * Nombre and Apellido, then adds the kind's own fields, flattening navigation properties into
 * plain Id and text members.
 */
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using AbDto = Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Mapeos;

/// <summary>
/// An AutoMapper profile: its maps take effect once the profile is added to a mapper configuration,
/// and holds no state beyond what the constructor registers.
/// </summary>
public class MapeoActividades : Profile
{
   /// <summary>
   /// All maps are declared here, and AutoMapper resolves the Include links when the configuration
   /// is built, so the derived maps may be declared after the base map that names them.
   /// </summary>
   public MapeoActividades()
   {
      // When a value typed as Actividad is mapped to AbDto.Actividad, each Include lets AutoMapper
      // pick the derived map by the runtime type; for example, an ActividadManual in a list of
      // Actividad comes out as an AbDto.ActividadManual with Asunto, Descripcion and CuentaId
      // filled, not as a bare AbDto.Actividad. A runtime kind with no Include here gets only the
      // base members below. The Usuario lines flatten the related user into two text fields, so
      // Usuario must be loaded for them to carry values.
      CreateMap<Actividad, AbDto.Actividad>()
         .Include<ActividadReunion, AbDto.ActividadReunion>()
         .Include<ActividadManual, AbDto.ActividadManual>()
         .Include<ActividadCambioEtapa, AbDto.ActividadCambioEtapa>()
         .Include<ActividadInterna, AbDto.ActividadInterna>()
         .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
         .ForMember(dest => dest.Fecha, ori => ori.MapFrom(src => src.Fecha))
         .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId))
         .ForMember(dest => dest.PerteneceAId, ori => ori.MapFrom(src => src.PerteneceAId))
         .ForMember(dest => dest.UsuarioNombre, ori => ori.MapFrom(src => src.Usuario.Nombre))
         .ForMember(dest => dest.UsuarioApellido, ori => ori.MapFrom(src => src.Usuario.Apellido));

      // The map used for meeting activities, both directly and through the Include above.
      // AgendaAsunto is flattened from the related Agenda, so it depends on that navigation being
      // loaded along with AgendaId.
      CreateMap<ActividadReunion, AbDto.ActividadReunion>()
         .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
         .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId))
         .ForMember(dest => dest.Fecha, ori => ori.MapFrom(src => src.Fecha))
         .ForMember(dest => dest.PerteneceAId, ori => ori.MapFrom(src => src.PerteneceAId))
         .ForMember(dest => dest.UsuarioNombre, ori => ori.MapFrom(src => src.Usuario.Nombre))
         .ForMember(dest => dest.UsuarioApellido, ori => ori.MapFrom(src => src.Usuario.Apellido))
         .ForMember(dest => dest.AgendaId, ori => ori.MapFrom(src => src.AgendaId))
         .ForMember(dest => dest.AgendaAsunto, ori => ori.MapFrom(src => src.Agenda.Asunto))
         .ForMember(dest => dest.Asunto, ori => ori.MapFrom(src => src.Asunto))
         .ForMember(dest => dest.Descripcion, ori => ori.MapFrom(src => src.Descripcion))
         .ForMember(dest => dest.Transcripcion, ori => ori.MapFrom(src => src.Transcripcion))
         .ForMember(dest => dest.Revisada, ori => ori.MapFrom(src => src.Revisada))
         .ForMember(dest => dest.CuentaId, ori => ori.MapFrom(src => src.CuentaId));

      // Serves callers that map a value typed as Actividad straight to AbDto.ActividadReunion
      // rather than through the base DTO. Each meeting field casts src to ActividadReunion, so the
      // runtime source must be that kind; a source of any other kind fails the cast once one of
      // these members is evaluated.
      CreateMap<Actividad, AbDto.ActividadReunion>()
         .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
         .ForMember(dest => dest.Fecha, ori => ori.MapFrom(src => src.Fecha))
         .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId))
         .ForMember(dest => dest.PerteneceAId, ori => ori.MapFrom(src => src.PerteneceAId))
         .ForMember(dest => dest.UsuarioNombre, ori => ori.MapFrom(src => src.Usuario.Nombre))
         .ForMember(dest => dest.UsuarioApellido, ori => ori.MapFrom(src => src.Usuario.Apellido))
         .ForMember(dest => dest.AgendaId, ori => ori.MapFrom(src => ((ActividadReunion)src).AgendaId))
         .ForMember(dest => dest.AgendaAsunto, ori => ori.MapFrom(src => ((ActividadReunion)src).Agenda.Asunto))
         .ForMember(dest => dest.Asunto, ori => ori.MapFrom(src => ((ActividadReunion)src).Asunto))
         .ForMember(dest => dest.Descripcion, ori => ori.MapFrom(src => ((ActividadReunion)src).Descripcion))
         .ForMember(dest => dest.Transcripcion, ori => ori.MapFrom(src => ((ActividadReunion)src).Transcripcion))
         .ForMember(dest => dest.Revisada, ori => ori.MapFrom(src => ((ActividadReunion)src).Revisada))
         .ForMember(dest => dest.CuentaId, ori => ori.MapFrom(src => ((ActividadReunion)src).CuentaId));

      // Manual activities add only Asunto, Descripcion and CuentaId to the shared members; this is
      // the map chosen by the Include for that kind.
      CreateMap<ActividadManual, AbDto.ActividadManual>()
         .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
         .ForMember(dest => dest.Fecha, ori => ori.MapFrom(src => src.Fecha))
         .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId))
         .ForMember(dest => dest.PerteneceAId, ori => ori.MapFrom(src => src.PerteneceAId))
         .ForMember(dest => dest.UsuarioNombre, ori => ori.MapFrom(src => src.Usuario.Nombre))
         .ForMember(dest => dest.UsuarioApellido, ori => ori.MapFrom(src => src.Usuario.Apellido))
         .ForMember(dest => dest.Asunto, ori => ori.MapFrom(src => src.Asunto))
         .ForMember(dest => dest.Descripcion, ori => ori.MapFrom(src => src.Descripcion))
         .ForMember(dest => dest.CuentaId, ori => ori.MapFrom(src => src.CuentaId));

      // Same fields as the map above, reached from a base-typed source; the three kind-specific
      // members cast to ActividadManual, so the source must be a manual activity at runtime.
      CreateMap<Actividad, AbDto.ActividadManual>()
         .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
         .ForMember(dest => dest.Fecha, ori => ori.MapFrom(src => src.Fecha))
         .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId))
         .ForMember(dest => dest.PerteneceAId, ori => ori.MapFrom(src => src.PerteneceAId))
         .ForMember(dest => dest.UsuarioNombre, ori => ori.MapFrom(src => src.Usuario.Nombre))
         .ForMember(dest => dest.UsuarioApellido, ori => ori.MapFrom(src => src.Usuario.Apellido))
         .ForMember(dest => dest.Asunto, ori => ori.MapFrom(src => ((ActividadManual)src).Asunto))
         .ForMember(dest => dest.Descripcion, ori => ori.MapFrom(src => ((ActividadManual)src).Descripcion))
         .ForMember(dest => dest.CuentaId, ori => ori.MapFrom(src => ((ActividadManual)src).CuentaId));

      // Stage-change activities carry two stage references; each is exposed both as its Id and as
      // the Descripcion of the related stage, so EtapaAnterior and EtapaNueva need to be loaded
      // for the text fields to be filled.
      CreateMap<ActividadCambioEtapa, AbDto.ActividadCambioEtapa>()
         .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
         .ForMember(dest => dest.Fecha, ori => ori.MapFrom(src => src.Fecha))
         .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId))
         .ForMember(dest => dest.PerteneceAId, ori => ori.MapFrom(src => src.PerteneceAId))
         .ForMember(dest => dest.UsuarioNombre, ori => ori.MapFrom(src => src.Usuario.Nombre))
         .ForMember(dest => dest.UsuarioApellido, ori => ori.MapFrom(src => src.Usuario.Apellido))
         .ForMember(dest => dest.EtapaAnteriorId, ori => ori.MapFrom(src => src.EtapaAnteriorId))
         .ForMember(dest => dest.EtapaAnteriorDescripcion,
            ori => ori.MapFrom(src => src.EtapaAnterior.Descripcion))
         .ForMember(dest => dest.EtapaNuevaId, ori => ori.MapFrom(src => src.EtapaNuevaId))
         .ForMember(dest => dest.EtapaNuevaDescripcion, ori => ori.MapFrom(src => src.EtapaNueva.Descripcion));

      // Base-typed variant of the stage-change map; all four stage members cast to
      // ActividadCambioEtapa, so the source must be that kind at runtime.
      CreateMap<Actividad, AbDto.ActividadCambioEtapa>()
         .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
         .ForMember(dest => dest.Fecha, ori => ori.MapFrom(src => src.Fecha))
         .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId))
         .ForMember(dest => dest.PerteneceAId, ori => ori.MapFrom(src => src.PerteneceAId))
         .ForMember(dest => dest.UsuarioNombre, ori => ori.MapFrom(src => src.Usuario.Nombre))
         .ForMember(dest => dest.UsuarioApellido, ori => ori.MapFrom(src => src.Usuario.Apellido))
         .ForMember(dest => dest.EtapaAnteriorId,
            ori => ori.MapFrom(src => ((ActividadCambioEtapa)src).EtapaAnteriorId))
         .ForMember(dest => dest.EtapaAnteriorDescripcion,
            ori => ori.MapFrom(src => ((ActividadCambioEtapa)src).EtapaAnterior.Descripcion))
         .ForMember(dest => dest.EtapaNuevaId, ori => ori.MapFrom(src => ((ActividadCambioEtapa)src).EtapaNuevaId))
         .ForMember(dest => dest.EtapaNuevaDescripcion,
            ori => ori.MapFrom(src => ((ActividadCambioEtapa)src).EtapaNueva.Descripcion));

      // Internal activities carry the widest set of links: a contact flattened to ContactoId plus
      // name and surname, an agenda flattened to AgendaId plus its Asunto, a CuentaId, and an
      // ActividadId pointing at another activity, alongside Cambio, Tipo and Descripcion.
      CreateMap<ActividadInterna, AbDto.ActividadInterna>()
         .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
         .ForMember(dest => dest.Fecha, ori => ori.MapFrom(src => src.Fecha))
         .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId))
         .ForMember(dest => dest.PerteneceAId, ori => ori.MapFrom(src => src.PerteneceAId))
         .ForMember(dest => dest.UsuarioNombre, ori => ori.MapFrom(src => src.Usuario.Nombre))
         .ForMember(dest => dest.UsuarioApellido, ori => ori.MapFrom(src => src.Usuario.Apellido))
         .ForMember(dest => dest.Cambio, ori => ori.MapFrom(src => src.Cambio))
         .ForMember(dest => dest.Tipo, ori => ori.MapFrom(src => src.Tipo))
         .ForMember(dest => dest.ContactoId, ori => ori.MapFrom(src => src.ContactoId))
         .ForMember(dest => dest.ContactoNombre, ori => ori.MapFrom(src => src.Contacto.Nombre))
         .ForMember(dest => dest.ContactoApellido, ori => ori.MapFrom(src => src.Contacto.Apellido))
         .ForMember(dest => dest.CuentaId, ori => ori.MapFrom(src => src.CuentaId))
         .ForMember(dest => dest.AgendaId, ori => ori.MapFrom(src => src.AgendaId))
         .ForMember(dest => dest.AgendaAsunto, ori => ori.MapFrom(src => src.Agenda.Asunto))
         .ForMember(dest => dest.ActividadId, ori => ori.MapFrom(src => src.ActividadId))
         .ForMember(dest => dest.Descripcion, ori => ori.MapFrom(src => src.Descripcion));
      
      // Base-typed variant of the internal-activity map. Tipo is read from src without a cast, so
      // it comes from the base Actividad type, while every other kind-specific member casts to
      // ActividadInterna and needs that runtime kind; the contact and agenda text fields also
      // depend on those navigations being loaded.
      CreateMap<Actividad, AbDto.ActividadInterna>()
         .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
         .ForMember(dest => dest.Fecha, ori => ori.MapFrom(src => src.Fecha))
         .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId))
         .ForMember(dest => dest.PerteneceAId, ori => ori.MapFrom(src => src.PerteneceAId))
         .ForMember(dest => dest.UsuarioNombre, ori => ori.MapFrom(src => src.Usuario.Nombre))
         .ForMember(dest => dest.UsuarioApellido, ori => ori.MapFrom(src => src.Usuario.Apellido))
         .ForMember(dest => dest.Cambio, ori => ori.MapFrom(src => ((ActividadInterna)src).Cambio))
         .ForMember(dest => dest.Tipo, ori => ori.MapFrom(src => src.Tipo))
         .ForMember(dest => dest.ContactoId, ori => ori.MapFrom(src => ((ActividadInterna)src).ContactoId))
         .ForMember(dest => dest.ContactoNombre, ori => ori.MapFrom(src => ((ActividadInterna)src).Contacto.Nombre))
         .ForMember(dest => dest.ContactoApellido, ori => ori.MapFrom(src => ((ActividadInterna)src).Contacto.Apellido))
         .ForMember(dest => dest.CuentaId, ori => ori.MapFrom(src => ((ActividadInterna)src).CuentaId))
         .ForMember(dest => dest.AgendaId, ori => ori.MapFrom(src => ((ActividadInterna)src).AgendaId))
         .ForMember(dest => dest.AgendaAsunto, ori => ori.MapFrom(src => ((ActividadInterna)src).Agenda.Asunto))
         .ForMember(dest => dest.ActividadId, ori => ori.MapFrom(src => ((ActividadInterna)src).ActividadId))
         .ForMember(dest => dest.Descripcion, ori => ori.MapFrom(src => ((ActividadInterna)src).Descripcion));
   }
}
