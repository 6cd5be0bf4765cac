/*
 * Repository whose inherited operations act on AgendaReserva, while its Agenda property queries
 * the separate Agenda set.
 */
using System.Linq;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Contextos;

namespace Dalrazo.Crm.Api.Repositorios;

internal class RepositorioAgendas: Repositorio<AgendaReserva>, IRepositorioAgendas
{
    public RepositorioAgendas(ContextoCrm contexto) : base(contexto)
    {
    }

    public IQueryable<Agenda> Agenda => Contexto.Set<Agenda>();

}
