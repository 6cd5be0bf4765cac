/*
 * Maps the domain stage entity onto its same-named DTO through an AutoMapper profile, copying five
 * fields.
 */
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

namespace Dalrazo.Crm.Api.Mapeos;

public class MapeoEtapas : Profile{
  public MapeoEtapas(){
    // MemberList.None turns off unmapped-member validation for this map.
    CreateMap<Etapa, Abstracciones.Modelos.Dtos.Etapa>(MemberList.None)
      .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
      .ForMember(dest => dest.Descripcion, ori => ori.MapFrom(src => src.Descripcion))
      .ForMember(dest => dest.Protegida, ori => ori.MapFrom(src => src.Protegida))
      .ForMember(dest => dest.Estado, ori => ori.MapFrom(src => src.Estado))
      .ForMember(dest => dest.AnteriorId, ori => ori.MapFrom(src => src.AnteriorId))
      .ForAllMembers(o => o.ExplicitExpansion());
  }
}
