/*
 * Fills in the CRM's startup settings: the OData entity data model, the migrations assembly per
 * database type, the AutoMapper profile list, and the dependency-injection registrations for
 * background services, their options, repositories and use cases. The three options methods each
 * assign one property on the object they receive and return that same object, so calls can be
 * chained. ConfiguraLogicaCrm does the same with the host builder. Nothing here runs per request;
 * registrations only take effect once the host is built, and each service is constructed when it
 * is first resolved.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.OData.ModelBuilder;
using Dalrazo.Configuraciones.ConfiguracionesAutoMapper;
using Dalrazo.Configuraciones.ConfiguracionesContextoBd;
using Dalrazo.Configuraciones.ConfiguracionesOdata;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dtos;
using Dalrazo.Crm.Api.Abstracciones.Repositorios;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Dalrazo.Crm.Api.CasosDeUso.Actividades.Seguimientos;
using Dalrazo.Crm.Api.Configuracion;
using Dalrazo.Crm.Api.Mapeos;
using Dalrazo.Crm.Api.Repositorios;
using Dalrazo.Crm.Api.Servicios;
using NotificacionEventoVencido = Dalrazo.Crm.Api.Servicios.NotificacionEventoVencido;

namespace Dalrazo.Crm.Api.Extensiones;

public static class ExtensionesConfiguraciones
{
    /// <summary>
    /// The entity set names given here are the names the model exposes. For example, Actividad
    /// appears as "actividades", the same segment ActividadesController uses in its routes.
    /// </summary>
    public static OpcionesOData ConfiguraModeloEdm(
        this OpcionesOData opciones)
    {
        var builder = new ODataConventionModelBuilder();
        // Lower camel case renames model properties, so a property such as FechaInicio would be
        // addressed as fechaInicio in $select and $filter.
        builder.EnableLowerCamelCase();
        builder.EntitySet<Usuario>("usuarios");
        builder.EntitySet<Contacto>("contactos");
        builder.EntitySet<Etapa>("etapas");
        builder.EntitySet<Agenda>("agendas");
        builder.EntitySet<Oportunidad>("oportunidades");
        builder.EntitySet<Notificacion>("notificaciones");
        // Cuenta is registered under the singular name "cuenta", unlike the plural names around
        // it, so anything addressing this set must use that exact spelling.
        builder.EntitySet<Cuenta>("cuenta");
        builder.EntitySet<Actividad>("actividades");
        // GetEdmModel fixes the model at this point; an entity set added to the builder after this
        // call would not appear in opciones.Modelo.
        opciones.Modelo = builder.GetEdmModel();

        return opciones;
    }

    /// <summary>
    /// The dictionary is replaced rather than merged, so any entries set on opciones before this
    /// call are dropped, and Oracle is the only database type given a migrations assembly.
    /// </summary>
    public static OpcionesContextoBd ConfiguraEnsambladosDeMigraciones(
        this OpcionesContextoBd opciones)
    {
        opciones.EnsambladosDeMigracion =
            new() {
                { OpcionesContextoBd.TipoBd.Oracle, "Dalrazo.Crm.Api.Oracle" }
            };

        return opciones;
    }

    public static OpcionesAutoMapper ConfiguraPerfiles(
        this OpcionesAutoMapper opciones)
    {
        // Assigning a new collection discards any profiles already in opciones.Perfiles, so every
        // profile the API relies on must be listed here. The thirteen listed include separate
        // reference profiles for users and accounts.
        opciones.Perfiles = [
            new MapeoUsuarios(),
            new MapeoAjustes(),
            new MapeoValorAjustes(),
            new MapeoUsuariosReferencia(),
            new MapeoOportunidades(),
            new MapeoNotificaciones(),
            new MapeoEtapas(),
            new MapeoAutoriza(),
            new MapeoContactos(),
            new MapeoAgenda(),
            new MapeoCuenta(),
            new MapeoCuentaReferencia(),
            new MapeoActividades()
        ];

        return opciones;
    }

    /// <summary>
    /// Registers three hosted services with their bound options, a per-request user accessor,
    /// eleven repositories and the use cases the controllers inject. Apart from hosted services,
    /// registration order only matters when a service type is registered twice: a single injected
    /// instance then comes from the last registration.
    /// </summary>
    public static IHostApplicationBuilder ConfiguraLogicaCrm(
        this IHostApplicationBuilder builder)
    {
        // The host starts hosted services in the order they are registered. They live as
        // singletons for the whole application lifetime, so a singleton taking one of the scoped
        // services below in its constructor would hold it for that whole lifetime; the default
        // provider rejects this when scope validation is on.
        builder.Services.AddHostedService<CreacionActas>();
        // NotificacionEventoVencido is the alias from the using directives, so this registers the
        // type in Dalrazo.Crm.Api.Servicios.
        builder.Services.AddHostedService<NotificacionEventoVencido>();
        builder.Services.AddHostedService<NotificacionAntigua>();
        // Each options class is bound to the configuration section with that exact name. Options
        // are read when first requested, so binding them after the hosted services is fine, and a
        // missing section leaves every property at its default instead of failing.
        builder.Services.Configure<OpcionesCreacionActas>(builder.Configuration.GetSection("GeneracionActas"));
        builder.Services.Configure<OpcionesNotificaciones>(builder.Configuration.GetSection("NotificacionEventoVencido"));
        builder.Services.Configure<OpcionesNotificacionesAntiguas>(builder.Configuration.GetSection("NotificacionAntiguaBorra"));
        // Scoped means one instance per request scope, handed to every repository and use case
        // resolved within that same request.
        builder.Services.AddScoped<IUsuarioDePeticion, UsuarioDePeticion>();
        // Each repository maps an interface to one implementation. Registering a second
        // implementation for the same interface would make later single injections receive the new
        // one.
        builder.Services.AddScoped<IRepositorioUsuarios, RepositorioUsuarios>();
        builder.Services.AddScoped<IRepositorioAjustes, RepositorioAjustes>();
        builder.Services.AddScoped<IRepositorioAutoriza, RepositorioAutoriza>();
        builder.Services.AddScoped<IRepositorioContactos, RepositorioContactos>();
        builder.Services.AddScoped<IRepositorioEntidades, RepositorioEntidades>();
        builder.Services.AddScoped<IRepositorioCuentas, RepositorioCuentas>();
        builder.Services.AddScoped<IRepositorioAgendas, RepositorioAgendas>();
        builder.Services.AddScoped<IRepositorioEtapas, RepositorioEtapas>();
        builder.Services.AddScoped<IRepositorioOportunidades, RepositorioOportunidades>();
        builder.Services.AddScoped<IRepositorioNotificaciones, RepositorioNotificaciones>();
        builder.Services.AddScoped<IRepositorioActividades, RepositorioActividades>();
        // Use-case types are written relative to the enclosing Dalrazo.Crm.Api namespace,
        // Abstracciones.CasosDeUso.X for interfaces and CasosDeUso.X for classes, which keeps
        // same-named types from different folders apart.
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Usuarios.IUsuarioDameFicha, CasosDeUso.Usuarios.UsuarioDameFicha>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Usuarios.IUsuarioDameLista, CasosDeUso.Usuarios.UsuarioDameLista>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Usuarios.IUsuarioCrea, CasosDeUso.Usuarios.UsuarioCrea>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Usuarios.IUsuarioBorra, CasosDeUso.Usuarios.UsuarioBorra>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Usuarios.IUsuarioActualiza, CasosDeUso.Usuarios.UsuarioActualiza>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Usuarios.IUsuarioAutorizadosDameLista, CasosDeUso.Usuarios.UsuarioAutorizadosDameLista>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Ajustes.IAjustesDameFicha, CasosDeUso.Ajustes.AjustesDameFicha>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Ajustes.IAjustesActualiza, CasosDeUso.Ajustes.AjustesActualiza>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Contactos.IContactosDameLista, CasosDeUso.Contactos.ContactosDameLista>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Contactos.IContactosDameFicha, CasosDeUso.Contactos.ContactosDameFicha>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Contactos.IContactosCrea, CasosDeUso.Contactos.ContactosCrea>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Contactos.IContactosActualiza, CasosDeUso.Contactos.ContactosActualiza>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Contactos.IContactosBorra, CasosDeUso.Contactos.ContactosBorra>();
        // These five are the use cases ActividadesController receives through [FromServices].
        // Removing one makes the matching action fail when a request binds that parameter, not
        // when the application starts.
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Actividades.IActividadesDameLista, CasosDeUso.Actividades.ActividadesDameLista>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Actividades.IActividadesDameFicha, CasosDeUso.Actividades.ActividadesDameFicha>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Actividades.IActividadesCrea, CasosDeUso.Actividades.ActividadesCrea>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Actividades.IActividadesBorra, CasosDeUso.Actividades.ActividadesBorra>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Actividades.IActividadesActualiza, CasosDeUso.Actividades.ActividadesActualiza>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Agendas.IAgendasDameLista, CasosDeUso.Agendas.AgendasDameLista>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Agendas.IAgendasDameFicha, CasosDeUso.Agendas.AgendasDameFicha>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Agendas.IAgendasCrea, CasosDeUso.Agendas.AgendasCrea>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Agendas.IAgendasBorra, CasosDeUso.Agendas.AgendasBorra>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Agendas.IAgendasActualiza, CasosDeUso.Agendas.AgendasActualiza>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Agendas.IAgendasAsistentesDameLista, CasosDeUso.Agendas.AgendasAsistentesDameLista>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Agendas.IAgendasAsistentesCrea, CasosDeUso.Agendas.AgendasAsistentesCrea>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Agendas.IAgendasAsistentesBorra, CasosDeUso.Agendas.AgendasAsistentesBorra>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Etapas.IEtapasDameLista, CasosDeUso.Etapas.EtapasDameLista>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Etapas.IEtapasDameFicha, CasosDeUso.Etapas.EtapasDameFicha>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Etapas.IEtapasCrea, CasosDeUso.Etapas.EtapasCrea>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Etapas.IEtapasActualiza, CasosDeUso.Etapas.EtapasActualiza>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Etapas.IEtapasBorra, CasosDeUso.Etapas.EtapasBorra>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Oportunidades.IOportunidadesDameLista, CasosDeUso.Oportunidades.OportunidadesDameLista>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Oportunidades.IOportunidadesDameFicha, CasosDeUso.Oportunidades.OportunidadesDameFicha>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Oportunidades.IOportunidadesCrea, CasosDeUso.Oportunidades.OportunidadesCrea>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Oportunidades.IOportunidadesActualiza, CasosDeUso.Oportunidades.OportunidadesActualiza>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Oportunidades.IOportunidadesBorra, CasosDeUso.Oportunidades.OportunidadesBorra>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Oportunidades.IOportunidadesContactosDameLista, CasosDeUso.Oportunidades.OportunidadesContactosDameLista>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Oportunidades.IOportunidadesContactosDameFicha, CasosDeUso.Oportunidades.OportunidadesContactosDameFicha>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Oportunidades.IOportunidadesContactosBorra, CasosDeUso.Oportunidades.OportunidadesContactosBorra>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Oportunidades.IOportunidadesContactosCrea, CasosDeUso.Oportunidades.OportunidadesContactosCrea>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Oportunidades.IOportunidadesAgendasDameLista, CasosDeUso.Oportunidades.OportunidadesAgendasDameLista>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Oportunidades.IOportunidadesAgendasCrea, CasosDeUso.Oportunidades.OportunidadesAgendasCrea>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Oportunidades.IOportunidadesActividadesDameLista, CasosDeUso.Oportunidades.OportunidadesActividadesDameLista>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Oportunidades.IOportunidadesActividadesCrea, CasosDeUso.Oportunidades.OportunidadesActividadesCrea>();
        // The two notification read implementations carry no namespace prefix and resolve through
        // the file's using directives or enclosing namespaces, while the delete implementation
        // below is qualified like the others.
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Notificaciones.INotificacionesDameFicha, NotificacionesDameFicha>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Notificaciones.INotificacionesDameLista, NotificacionesDameLista>();
        builder.Services.AddScoped<Abstracciones.CasosDeUso.Notificaciones.INotificacionesBorra, CasosDeUso.Notificaciones.NotificacionesBorra>();

        return builder;
    }
}
