/*
 * Maps the domain Usuario to a Referencia DTO carrying only Id; with ExplicitExpansion on all
 * members, ProjectTo includes Id only when it is requested.
 */
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;


namespace Dalrazo.Crm.Api.Mapeos;

public class MapeoUsuariosReferencia : Profile
{
    #region constructor
    public MapeoUsuariosReferencia()
    {
        CreateMap<Usuario, Abstracciones.Modelos.Dtos.Referencia>(MemberList.None)
            .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
            .ForAllMembers(o => o.ExplicitExpansion(true));
    }
    #endregion
}
