/*
 * Registers AutoMapper maps that turn domain agenda entries into their DTO forms. The base Agenda
 * map includes the reservation map, so mapping a reservation through the base types still yields a
 * reservation DTO with its extra fields. A third map targets the reservation DTO directly from the
 * base domain type.
 */
using AutoMapper;

namespace Dalrazo.Crm.Api.Mapeos;

public class MapeoAgenda : Profile
{
    /// <summary>
    /// Constructor
    /// </summary>
    public MapeoAgenda()
    {
        // MemberList.None turns off the unmapped-member check for this map. Contactos is renamed
        // to Asistentes. OportunidadId is not listed here but is inherited from the base map
        // through the Include below.
        CreateMap<Abstracciones.Modelos.Dominio.AgendaReserva, Abstracciones.Modelos.Dtos.AgendaReserva>(MemberList.None)
            .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
            .ForMember(dest => dest.Inicio, ori => ori.MapFrom(src => src.Inicio))
            .ForMember(dest => dest.Fin, ori => ori.MapFrom(src => src.Fin))
            .ForMember(dest => dest.Asunto, ori => ori.MapFrom(src => src.Asunto))
            .ForMember(dest => dest.Descripcion, ori => ori.MapFrom(src => src.Descripcion))
            .ForMember(dest => dest.Asistentes, ori => ori.MapFrom(src => src.Contactos))
            .ForMember(dest => dest.PerteneceAId, ori => ori.MapFrom(src => src.PerteneceAId))
            .ForMember(dest => dest.CuentaId, ori => ori.MapFrom(src => src.CuentaId));

        // Include makes the derived map inherit these member rules, and lets AutoMapper choose it
        // when the runtime source is an AgendaReserva.
        CreateMap<Abstracciones.Modelos.Dominio.Agenda, Abstracciones.Modelos.Dtos.Agenda>()
            .Include<Abstracciones.Modelos.Dominio.AgendaReserva, Abstracciones.Modelos.Dtos.AgendaReserva>()
            .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
            .ForMember(dest => dest.Inicio, ori => ori.MapFrom(src => src.Inicio))
            .ForMember(dest => dest.Fin, ori => ori.MapFrom(src => src.Fin))
            .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId));

        // The reservation-only members cast the source to the domain AgendaReserva, so the
        // instance passed in must be one at runtime.
        CreateMap<Abstracciones.Modelos.Dominio.Agenda, Abstracciones.Modelos.Dtos.AgendaReserva>()
            .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
            .ForMember(dest => dest.Inicio, ori => ori.MapFrom(src => src.Inicio))
            .ForMember(dest => dest.Fin, ori => ori.MapFrom(src => src.Fin))
            .ForMember(dest => dest.Asunto, ori => ori.MapFrom(src => ((Abstracciones.Modelos.Dominio.AgendaReserva)src).Asunto))
            .ForMember(dest => dest.Descripcion, ori => ori.MapFrom(src => ((Abstracciones.Modelos.Dominio.AgendaReserva)src).Descripcion))
            .ForMember(dest => dest.Asistentes, ori => ori.MapFrom(src => ((Abstracciones.Modelos.Dominio.AgendaReserva)src).Contactos))
            .ForMember(dest => dest.PerteneceAId, ori => ori.MapFrom(src => ((Abstracciones.Modelos.Dominio.AgendaReserva)src).PerteneceAId))
            .ForMember(dest => dest.CuentaId, ori => ori.MapFrom(src => ((Abstracciones.Modelos.Dominio.AgendaReserva)src).CuentaId))
            .ForMember(dest => dest.OportunidadId, ori => ori.MapFrom(src => src.OportunidadId));
    }
}
