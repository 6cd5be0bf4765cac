/*
 * Defines the AutoMapper profile that turns a domain Cuenta into its DTO by copying each listed
 * field under the same name.
 */
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dto = Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Mapeos
{
    public class MapeoCuenta : Profile
    {
        public MapeoCuenta()
        {
            // With ExplicitExpansion on all members, nothing is projected by default, so a
            // ProjectTo call must name each field it wants or the query leaves that field out.
            CreateMap<Cuenta, Dto.Cuenta>(MemberList.None)
            .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
            .ForMember(dest => dest.Nombre, ori => ori.MapFrom(src => src.Nombre))
            .ForMember(dest => dest.Cif, ori => ori.MapFrom(src => src.Cif))
            .ForMember(dest => dest.Telefono, ori => ori.MapFrom(src => src.Telefono))
            .ForMember(dest => dest.Email, ori => ori.MapFrom(src => src.Email))
            .ForMember(dest => dest.Web, ori => ori.MapFrom(src => src.Web))
            .ForMember(dest => dest.Sector, ori => ori.MapFrom(src => src.Sector))
            .ForMember(dest => dest.Observacion, ori => ori.MapFrom(src => src.Observacion))
            .ForAllMembers(o => o.ExplicitExpansion(true));
        }

    }
}
