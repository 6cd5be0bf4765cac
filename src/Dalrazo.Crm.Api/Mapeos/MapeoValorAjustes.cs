/*
 * Maps a domain ValorAjuste to the AjusteValor DTO by copying MesesActividad.
 */
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dto = Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;

namespace Dalrazo.Crm.Api.Mapeos;

public class MapeoValorAjustes : Profile
{
    public MapeoValorAjustes()
    {
        // This map sets no ExplicitExpansion, so ProjectTo always includes its members.
        CreateMap<ValorAjuste, Dto.AjusteValor>(MemberList.None)
            .ForMember(dest => dest.MesesActividad, ori => ori.MapFrom(src => src.MesesActividad));
    }
}
