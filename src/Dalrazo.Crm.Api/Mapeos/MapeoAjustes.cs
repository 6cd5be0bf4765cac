/*
 * Registers an AutoMapper map that copies a domain setting's Id and Valor into its DTO, with no
 * unmapped-member check.
 */
using AutoMapper;

namespace Dalrazo.Crm.Api.Mapeos;

public class MapeoAjustes : Profile
{
	/// <summary>
	/// Constructor
	/// </summary>
	public MapeoAjustes()
	{
		CreateMap<Abstracciones.Modelos.Dominio.Ajuste, Abstracciones.Modelos.Dtos.Ajuste>(MemberList.None)
			.ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
			.ForMember(dest => dest.Valor, ori => ori.MapFrom(src => src.Valor));
	}
}
