using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Dalrazo.Configuraciones.ConfiguracionesContextoBd;
using Dalrazo.Crm.Api.Abstracciones.Excepciones;
using Dalrazo.Crm.Api.Abstracciones.Modelos.Dominio;
using Dalrazo.Crm.Api.Abstracciones.Servicios;
using Dalrazo.OData.Constantes;

namespace Dalrazo.Crm.Api.Contextos;

public class ContextoCrm : DbContext
{
    private readonly OpcionesContextoBd _opcionesContextoBd;

    protected OpcionesContextoBd OpcionesCongtextoBd { get => _opcionesContextoBd; }
    public ContextoCrm(DbContextOptions options, IOptions<OpcionesContextoBd> opcionesContextoBd) : base(options)
    {
        _opcionesContextoBd = opcionesContextoBd.Value;
    }
}
