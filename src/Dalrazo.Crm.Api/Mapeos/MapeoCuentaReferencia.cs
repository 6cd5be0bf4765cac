/*
 * Maps a domain Cuenta to a Referencia that holds only its Id.
 */
using AutoMapper;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Cuenta = Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio.Cuenta;

namespace Dalrazo.Crm.Api.Mapeos
{
    public class MapeoCuentaReferencia : Profile
    {
        public MapeoCuentaReferencia()
        {
            CreateMap<Cuenta, Referencia>(MemberList.None)
            .ForMember(dest => dest.Id, ori => ori.MapFrom(src => src.Id))
            .ForAllMembers(o => o.ExplicitExpansion(true));
        }

    }
}
