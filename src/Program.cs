/*
 * Configures and starts the CRM web API. It registers controllers with four exception filters and
 * OData query routes, AutoMapper profiles, and database options bound from the "ContextoBd"
 * section and then post-configured. It also adds the database context, CRM logic, JWT
 * authentication and a seeding hosted service, and makes sure the database exists before serving
 * requests.
 */
using Dalrazo.Configuraciones.ConfiguracionesAutoMapper;
using Dalrazo.Configuraciones.ConfiguracionesContextoBd;
using Dalrazo.Configuraciones.ConfiguracionesOdata;
using Dalrazo.Crm.Api.Contextos;
using Dalrazo.Crm.Api.Extensiones;
using Dalrazo.Crm.Api.Filtros.Excepciones;
using Dalrazo.Crm.Api.Seeders;
using Microsoft.AspNetCore.OData;

var builder = WebApplication.CreateBuilder(args);

// Built before service registration because AddRouteComponents below needs its model.
var opcionesOData = new OpcionesOData().ConfiguraModeloEdm();
var opcionesAutoMapper = new OpcionesAutoMapper().ConfiguraPerfiles();

builder.Services
    .AddControllers(opciones =>
    {
        opciones.Filters.Add<FiltroDeExcepcionNoExiste>();
        opciones.Filters.Add<FiltroDeExcepcionNoPermitido>();
        opciones.Filters.Add<FiltroDeExcepcionNoValido>();
        opciones.Filters.Add<FiltroDeExcepcionYaExiste>();
    })
    .AddOData(opciones => opciones.EnableQueryFeatures().AddRouteComponents(opcionesOData.Modelo));
builder.Services.AddAutoMapper(configuracion => configuracion.AddProfiles(opcionesAutoMapper.Perfiles));
builder.Services.Configure<OpcionesContextoBd>(builder.Configuration.GetSection("ContextoBd"));
// PostConfigure runs after the section binding, so it sees the bound values.
builder.Services.PostConfigure<OpcionesContextoBd>(opciones => opciones.ConfiguraEnsambladosDeMigraciones());
builder.Services.AddDbContext<ContextoCrm>();
builder.ConfiguraLogicaCrm();
builder.Services.AddHttpContextAccessor();
builder.Services.AddHostedService<SeederBaseDeDatos>();
builder.Services.AddAuthentication().AddJwtBearer();

var app = builder.Build();

// The context is resolved from a scope because AddDbContext registers it as scoped; this runs
// before Run starts the hosted seeder.
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<ContextoCrm>().Database.EnsureCreated();
}

app.UseAuthentication();
app.MapControllers();

app.Run();

public partial class Program;
