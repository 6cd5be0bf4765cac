/*
 * Builds an AutoMapper profile that turns a domain opportunity into its DTO, copying thirteen
 * same-named members one to one. Every member is marked for explicit expansion, which changes what
 * queryable projections return.
 */
using AutoMapper;
using Dominio = Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dtos = Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Mapeos
{
    public class MapeoOportunidades : Profile
    {
        /// <summary>
        /// The map is registered when AutoMapper builds its configuration from this profile, not on
        /// each mapping call.
        /// </summary>
        public MapeoOportunidades()
        {
            // MemberList.None keeps configuration validation from reporting unmapped members, so
            // DTO members not listed here stay at their defaults. ExplicitExpansion only affects
            // ProjectTo: a projection includes a member only if the caller names it for expansion,
            // while in-memory Map still fills every listed member.
            CreateMap<Dominio.Oportunidad, Dtos.Oportunidad>(MemberList.None)
                .ForMember(d => d.Id, ori => ori.MapFrom(src => src.Id))
                .ForMember(d => d.Titulo, ori => ori.MapFrom(src => src.Titulo))
                .ForMember(d => d.Descripcion, ori => ori.MapFrom(src => src.Descripcion))
                .ForMember(d => d.ValorEconomico, ori => ori.MapFrom(src => src.ValorEconomico))
                .ForMember(d => d.EtapaId, ori => ori.MapFrom(src => src.EtapaId))
                .ForMember(d => d.Etapa, ori => ori.MapFrom(src => src.Etapa))
                .ForMember(d => d.UltimaActividad, ori => ori.MapFrom(src => src.UltimaActividad))
                .ForMember(d => d.Cuentas, ori => ori.MapFrom(src => src.Cuentas))
                .ForMember(d => d.Fecha, ori => ori.MapFrom(src => src.Fecha))
                .ForMember(d => d.FechaBaja, ori => ori.MapFrom(src => src.FechaBaja))
                .ForMember(d => d.Contactos, ori => ori.MapFrom(src => src.Contactos))
                .ForMember(d => d.Agenda, ori => ori.MapFrom(src => src.Agenda))
                .ForMember(d => d.Actividades, ori => ori.MapFrom(src => src.Actividades))
                .ForAllMembers(o => o.ExplicitExpansion());
        }        
    }
}
