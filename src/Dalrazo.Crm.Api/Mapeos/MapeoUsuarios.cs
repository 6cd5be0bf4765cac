/*
 * Defines the AutoMapper map from the domain Usuario to the Usuario DTO, copying each listed
 * property by name and deriving EsBaja from the entity's EsBaja() method.
 */
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;


namespace Dalrazo.Crm.Api.Mapeos;

public class MapeoUsuarios : Profile
{
    #region constructor
    public MapeoUsuarios()
    {
        // MemberList.None turns off configuration validation, so DTO members without a ForMember
        // line don't fail AssertConfigurationIsValid.
        CreateMap<Usuario, Abstracciones.Modelos.Dtos.Usuario>(MemberList.None)
            .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
            .ForMember(dest => dest.Nombre, ori => ori.MapFrom(src => src.Nombre))
            .ForMember(dest => dest.Apellido, ori => ori.MapFrom(src => src.Apellido))
            .ForMember(dest => dest.Email, ori => ori.MapFrom(src => src.Email))
            .ForMember(dest => dest.Telefono, ori => ori.MapFrom(src => src.Telefono))
            .ForMember(dest => dest.Cargo, ori => ori.MapFrom(src => src.Cargo))
            .ForMember(dest => dest.Admin, ori => ori.MapFrom(src => src.Admin))
            .ForMember(dest => dest.EsBaja, ori => ori.MapFrom(entity => entity.EsBaja()))
            .ForMember(dest => dest.Baja, ori => ori.MapFrom(entity => entity.Baja))
            .ForMember(dest => dest.FechaAlta, ori => ori.MapFrom(src => src.FechaAlta))
            .ForMember(dest => dest.PermiteUsuarios, ori => ori.MapFrom(src => src.PermiteUsuarios))
            .ForMember(dest => dest.PuedeVerUsuarios, ori => ori.MapFrom(src => src.PuedeVerUsuarios))
            .ForAllMembers(o => o.ExplicitExpansion(true));
    }
    #endregion
}
