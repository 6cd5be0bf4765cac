/*
 * Agenda repository whose CRUD works on AgendaReserva while its query exposes the abstract Agenda
 * base.
 */
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;

namespace Dalrazo.Crm.Api.Abstracciones.Repositorios;

public interface IRepositorioAgendas : IRepositorio<AgendaReserva>
{
    IQueryable<Agenda> Agenda { get; }
}
