/*
 * Defines the AutoMapper profile that turns a domain Contacto into its DTO, copying its fields one
 * to one and filling Usuarios from the source De member.
 */
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dto = Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Mapeos
{
    public class MapeoContactos : Profile
    {
        public MapeoContactos()
        {
            // MemberList.None skips validation of unmapped members, and ExplicitExpansion makes
            // ProjectTo omit every member, Usuarios included, until the caller asks to expand it.
            CreateMap<Contacto, Dto.Contacto>(MemberList.None)
                .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
                .ForMember(dest => dest.Nombre, ori => ori.MapFrom(src => src.Nombre))
                .ForMember(dest => dest.Apellido, ori => ori.MapFrom(src => src.Apellido))
                .ForMember(dest => dest.Email, ori => ori.MapFrom(src => src.Email))
                .ForMember(dest => dest.Telefono, ori => ori.MapFrom(src => src.Telefono))
                .ForMember(dest => dest.Cargo, ori => ori.MapFrom(src => src.Cargo))
                .ForMember(dest => dest.Descripcion, ori => ori.MapFrom(src => src.Descripcion))
                .ForMember(dest => dest.Usuarios, ori => ori.MapFrom(src => src.De))
                .ForAllMembers(o => o.ExplicitExpansion(true));
        }
    }
}
