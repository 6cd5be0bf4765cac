/*
 * Defines the AutoMapper profile that turns a domain Autoriza into its DTO, copying both user ids
 * and taking each name from the matching related user.
 */
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dto = Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Mapeos;

public class MapeoAutoriza: Profile
{
    public MapeoAutoriza() 
    {
          // ProjectTo queries leave out every member, including the names read through Usuario and
          // UsuarioAut, unless the caller asks to expand it.
          CreateMap<Autoriza, Dto.Autoriza>(MemberList.None)
           .ForMember(dest => dest.UsuarioId, ori => ori.MapFrom(src => src.UsuarioId))
           .ForMember(dest => dest.AutorizaNombre, ori => ori.MapFrom(src => src.Usuario.Nombre))
           .ForMember(dest => dest.UsuarioAutId, ori => ori.MapFrom(src => src.UsuarioAutId))
           .ForMember(dest => dest.AutorizadoNombre, ori => ori.MapFrom(src => src.UsuarioAut.Nombre))
           .ForAllMembers(o => o.ExplicitExpansion(true));
    }
       
}
