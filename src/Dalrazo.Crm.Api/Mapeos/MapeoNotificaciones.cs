/*
 * Builds AutoMapper mappings from the domain notification types to their DTO counterparts, copying
 * each listed field by name. The base notification map includes the two derived maps, so a
 * base-typed reference is mapped to the DTO subtype that matches the object's runtime type. Two
 * further maps go from the base domain type straight to a derived DTO and read the subtype-only
 * fields through casts.
 */
namespace Dalrazo.Crm.Api.Mapeos;

using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using DM = Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

public class MapeoNotificaciones : Profile
{
    public MapeoNotificaciones()
    {
        // Copies the shared fields plus the activity and account ids; the base map's Include below
        // also routes NotificacionActa sources here.
        CreateMap<NotificacionActa, DM.NotificacionActa>()
            .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
            .ForMember(dest => dest.Descripcion, ori => ori.MapFrom(src => src.Descripcion))
            .ForMember(dest => dest.Fecha, ori => ori.MapFrom(src => src.Fecha))
            .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId))
            .ForMember(dest => dest.ActividadId, ori => ori.MapFrom(src => src.ActividadId))
            .ForMember(dest => dest.CuentaId, ori => ori.MapFrom(src => src.CuentaId));
        CreateMap<NotificacionEventoVencido, DM.NotificacionEventoVencido>()
            .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
            .ForMember(dest => dest.Descripcion, ori => ori.MapFrom(src => src.Descripcion))
            .ForMember(dest => dest.Fecha, ori => ori.MapFrom(src => src.Fecha))
            .ForMember(dest => dest.AgendaId, ori => ori.MapFrom(src => src.AgendaId))
            .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId));

        // Because of Include, a NotificacionActa mapped to DM.Notificacion comes out as a
        // DM.NotificacionActa with ActividadId and CuentaId filled, rather than a bare base DTO.
        CreateMap<Notificacion, DM.Notificacion>()
            .Include<NotificacionActa, DM.NotificacionActa>()
            .Include<NotificacionEventoVencido, DM.NotificacionEventoVencido>()
            .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
            .ForMember(dest => dest.Descripcion, ori => ori.MapFrom(src => src.Descripcion))
            .ForMember(dest => dest.Fecha, ori => ori.MapFrom(src => src.Fecha))
            .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId));

        // The casts need the source to be a NotificacionActa at run time; a
        // NotificacionEventoVencido passed through this map would fail the cast.
        CreateMap<Notificacion, DM.NotificacionActa>()
            .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
            .ForMember(dest => dest.Descripcion, ori => ori.MapFrom(src => src.Descripcion))
            .ForMember(dest => dest.Fecha, ori => ori.MapFrom(src => src.Fecha))
            .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId))
            .ForMember(dest => dest.ActividadId, ori => ori.MapFrom(src => ((NotificacionActa)src).ActividadId))
            .ForMember(dest => dest.CuentaId, ori => ori.MapFrom(src => ((NotificacionActa)src).CuentaId));
        // Same pattern for overdue events: AgendaId is read through a cast, so the source object
        // must actually be a NotificacionEventoVencido.
        CreateMap<Notificacion, DM.NotificacionEventoVencido>()
            .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
            .ForMember(dest => dest.Descripcion, ori => ori.MapFrom(src => src.Descripcion))
            .ForMember(dest => dest.Fecha, ori => ori.MapFrom(src => src.Fecha))
            .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId))
            .ForMember(dest => dest.AgendaId, ori => ori.MapFrom(src => ((NotificacionEventoVencido)src).AgendaId));
    }
}
