/*
 * Entity Framework Core context for the CRM. The constructor reads the database options once.
 * OnConfiguring then picks the Oracle or SQLite provider with the configured connection string and
 * migrations assembly. OnModelCreating registers the entities and their relationships, turns every
 * optional foreign key into set-null on delete, and seeds the initial stages and an administrator.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Dalrazo.Configuraciones.ConfiguracionesContextoBd;
using Dalrazo.Crm.Api.Abstracciones.Excepciones;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Servicios;

namespace Dalrazo.Crm.Api.Contextos;

public class ContextoCrm : DbContext
{
    private readonly OpcionesContextoBd _opcionesContextoBd;

    protected OpcionesContextoBd OpcionesContextoBd { get => _opcionesContextoBd; }
    public ContextoCrm(DbContextOptions options, IOptions<OpcionesContextoBd> opcionesContextoBd) : base(options)
    {
        _opcionesContextoBd = opcionesContextoBd.Value;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // When the dictionary has no entry for the current database type, ensamblado stays null
        // and is passed as it is to MigrationsAssembly.
        OpcionesContextoBd.EnsambladosDeMigracion.TryGetValue(OpcionesContextoBd.Tipo, out var ensamblado);
        // Only Oracle is tested for; any other Tipo value falls through to SQLite.
        if (OpcionesContextoBd.Tipo == OpcionesContextoBd.TipoBd.Oracle)
        {
            optionsBuilder.UseOracle(OpcionesContextoBd.CadenaConexion, oracle => oracle.MigrationsAssembly(ensamblado));
        }
        else
        {
            optionsBuilder.UseSqlite(OpcionesContextoBd.CadenaConexion, sqlite => sqlite.MigrationsAssembly(ensamblado));
        }
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Entidad>();
        modelBuilder.Entity<Cuenta>();
        modelBuilder.Entity<Ajuste>().OwnsOne(ajuste => ajuste.Valor);

        // Autoriza is the explicit join entity linking two users through UsuarioId and
        // UsuarioAutId. Its composite key allows each ordered pair only once. It is also queried
        // directly when a user's authorizations are listed.
        modelBuilder.Entity<Usuario>()
            .HasMany(usuario => usuario.PermiteUsuarios)
            .WithMany(usuario => usuario.PuedeVerUsuarios)
            .UsingEntity<Autoriza>(
                autoriza => autoriza.HasOne(a => a.UsuarioAut).WithMany().HasForeignKey(a => a.UsuarioAutId),
                autoriza => autoriza.HasOne(a => a.Usuario).WithMany().HasForeignKey(a => a.UsuarioId),
                autoriza => autoriza.HasKey(a => new { a.UsuarioId, a.UsuarioAutId }));

        // WithMany() without an inverse navigation makes the link one-directional, and EF Core
        // stores it in a join table created by convention.
        modelBuilder.Entity<Contacto>().HasMany(contacto => contacto.De).WithMany();

        var oportunidad = modelBuilder.Entity<Oportunidad>();
        oportunidad.HasOne(o => o.De).WithMany();
        oportunidad.HasOne(o => o.Etapa).WithMany().HasForeignKey(o => o.EtapaId);
        oportunidad.HasMany(o => o.Contactos).WithMany();
        oportunidad.HasMany(o => o.Cuentas).WithMany();
        oportunidad.HasMany(o => o.Agenda).WithOne().HasForeignKey(agenda => agenda.OportunidadId);
        oportunidad.HasMany(o => o.Actividades).WithOne().HasForeignKey(actividad => actividad.OportunidadId);

        modelBuilder.Entity<Agenda>();
        var agendaReserva = modelBuilder.Entity<AgendaReserva>();
        agendaReserva.HasMany(agenda => agenda.Contactos).WithMany();
        agendaReserva.HasOne(agenda => agenda.Usuario).WithMany().HasForeignKey(agenda => agenda.PerteneceAId);

        modelBuilder.Entity<Actividad>().HasOne(actividad => actividad.Usuario).WithMany().HasForeignKey(actividad => actividad.PerteneceAId);
        modelBuilder.Entity<ActividadManual>();
        modelBuilder.Entity<ActividadReunion>().HasOne(reunion => reunion.Agenda).WithMany().HasForeignKey(reunion => reunion.AgendaId);
        var interna = modelBuilder.Entity<ActividadInterna>();
        interna.HasOne(actividad => actividad.Agenda).WithMany().HasForeignKey(actividad => actividad.AgendaId);
        interna.HasOne(actividad => actividad.Contacto).WithMany().HasForeignKey(actividad => actividad.ContactoId);
        var cambioEtapa = modelBuilder.Entity<ActividadCambioEtapa>();
        cambioEtapa.HasOne(cambio => cambio.EtapaAnterior).WithMany().HasForeignKey(cambio => cambio.EtapaAnteriorId);
        cambioEtapa.HasOne(cambio => cambio.EtapaNueva).WithMany().HasForeignKey(cambio => cambio.EtapaNuevaId);

        modelBuilder.Entity<Notificacion>().HasOne(notificacion => notificacion.Usuario).WithMany().HasForeignKey(notificacion => notificacion.PerteneceAId);
        modelBuilder.Entity<NotificacionActa>();
        modelBuilder.Entity<NotificacionEventoVencido>();

        // Lo que referencia a un registro borrado se queda sin la referencia.
        foreach (var claveAjena in modelBuilder.Model.GetEntityTypes().SelectMany(tipo => tipo.GetForeignKeys()).Where(clave => !clave.IsRequired))
        {
            claveAjena.DeleteBehavior = DeleteBehavior.SetNull;
        }

        // Datos con los que arranca el CRM: las etapas que nombra el código y un administrador.
        modelBuilder.Entity<Etapa>().HasData(
            new Etapa { Id = "6BB202DC-B2A5-F38C-CE43-8CB19C63D9C7", Descripcion = "Nueva", Protegida = true },
            new Etapa { Id = "BF053C26-4F44-1EA2-3373-86890287C83C", Descripcion = "Baja", Protegida = true, AnteriorId = "6BB202DC-B2A5-F38C-CE43-8CB19C63D9C7" });
        // The seeded user has Admin set, so any database built from these migrations starts with
        // an administrator account.
        modelBuilder.Entity<Usuario>().HasData(
            new Usuario { Id = "0C1A4E5B-7D2F-4A8B-9E3C-1F6D8B2A4C70", Nombre = "Administrador", Email = "admin@crm.local", Admin = true, FechaAlta = new DateTime(2025, 1, 1) });
    }
}
