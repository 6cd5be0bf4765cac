// Stand-in for the AutoMapper.AspNetCore.OData.EFCore package (namespace AutoMapper.AspNet.OData),
// which no registry here serves. Written from its callers: GetQuery / GetQueryAsync project an
// IQueryable with AutoMapper's ProjectTo and apply the OData query options through
// Microsoft.AspNetCore.OData.
using System.Reflection;
using AutoMapper.QueryableExtensions;
using Microsoft.AspNetCore.OData.Extensions;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.EntityFrameworkCore;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;

namespace AutoMapper.AspNet.OData;

public static class QueryableExtensions
{
    /// <summary>
    /// Proyecta la consulta al modelo de la petición y le aplica $filter, $orderby, $skip y $top;
    /// con $count=true deja el total en la petición.
    /// </summary>
    public static IQueryable<TModel> GetQuery<TModel, TData>(this IQueryable<TData> query, IMapper mapper, ODataQueryOptions<TModel> options)
    {
        var filtrada = Filtra(Proyecta(query, mapper, options), options);
        if (options.Count?.Value == true)
        {
            options.Request.ODataFeature().TotalCount = filtrada.LongCount();
        }

        return Pagina(filtrada, options);
    }

    /// <summary>
    /// Como <see cref="GetQuery"/>, pero ejecuta la consulta y devuelve sus resultados.
    /// </summary>
    public static async Task<IQueryable<TModel>> GetQueryAsync<TModel, TData>(this IQueryable<TData> query, IMapper mapper, ODataQueryOptions<TModel> options)
    {
        var proyectada = Proyecta(query, mapper, options);
        if ((options.Filter is not null || options.OrderBy is not null) && EsJerarquia(options))
        {
            // La base de datos no filtra ni ordena sobre la proyección de una jerarquía: se hace en memoria.
            proyectada = (await proyectada.ToListAsync()).AsQueryable();
        }

        var filtrada = Filtra(proyectada, options);
        var enBaseDeDatos = filtrada is IAsyncEnumerable<TModel>;
        if (options.Count?.Value == true)
        {
            options.Request.ODataFeature().TotalCount = enBaseDeDatos ? await filtrada.LongCountAsync() : filtrada.LongCount();
        }

        var pagina = Pagina(filtrada, options);
        return enBaseDeDatos ? (await pagina.ToListAsync()).AsQueryable() : pagina;
    }

    private static readonly ODataQuerySettings Ajustes = new();

    private static IQueryable<TModel> Proyecta<TModel, TData>(IQueryable<TData> query, IMapper mapper, ODataQueryOptions<TModel> options)
    {
        var clausula = options.SelectExpand?.SelectExpandClause;
        // El serializador OData escribe las propiedades seleccionadas y las navegaciones expandidas.
        options.Request.ODataFeature().SelectExpandClause = clausula;

        var miembros = Miembros(typeof(TModel), clausula, "").Distinct().ToArray();
        return query.ProjectTo<TModel>(mapper.ConfigurationProvider, null, miembros);
    }

    private static bool EsJerarquia<TModel>(ODataQueryOptions<TModel> options) =>
        options.Context.ElementType is IEdmStructuredType tipo && options.Context.Model.FindAllDerivedTypes(tipo).Any();

    private static IQueryable<TModel> Filtra<TModel>(IQueryable<TModel> query, ODataQueryOptions<TModel> options)
    {
        if (options.Filter is not null)
        {
            query = (IQueryable<TModel>)options.Filter.ApplyTo(query, Ajustes);
        }

        return options.OrderBy is null ? query : options.OrderBy.ApplyTo(query, Ajustes);
    }

    private static IQueryable<TModel> Pagina<TModel>(IQueryable<TModel> query, ODataQueryOptions<TModel> options)
    {
        if (options.Skip is not null)
        {
            query = options.Skip.ApplyTo(query, Ajustes);
        }

        return options.Top is null ? query : options.Top.ApplyTo(query, Ajustes);
    }

    /// <summary>
    /// Rutas de los miembros a expandir: todos los valores, lo que nombra $select
    /// y las navegaciones de $expand con sus propios miembros.
    /// </summary>
    private static IEnumerable<string> Miembros(Type tipo, SelectExpandClause? clausula, string prefijo)
    {
        // Todos los valores, se seleccionen o no: $filter y $orderby actúan sobre cualquiera de ellos.
        foreach (var propiedad in tipo.GetProperties().Where(propiedad => EsValor(propiedad.PropertyType)))
        {
            yield return prefijo + propiedad.Name;
        }

        foreach (var item in clausula?.SelectedItems ?? [])
        {
            (ODataPathSegment? segmento, SelectExpandClause? anidada) = item switch
            {
                PathSelectItem seleccion => (seleccion.SelectedPath.LastSegment, seleccion.SelectAndExpand),
                ExpandedNavigationSelectItem expansion => (expansion.PathToNavigationProperty.LastSegment, expansion.SelectAndExpand),
                _ => (null, null)
            };
            var miembro = segmento is null
                ? null
                : tipo.GetProperty(segmento.Identifier, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
            if (miembro is null)
            {
                continue;
            }

            yield return prefijo + miembro.Name;
            if (!EsValor(miembro.PropertyType))
            {
                foreach (var anidado in Miembros(TipoElemento(miembro.PropertyType), anidada, prefijo + miembro.Name + "."))
                {
                    yield return anidado;
                }
            }
        }
    }

    private static bool EsValor(Type tipo) => tipo.IsValueType || tipo == typeof(string);

    private static Type TipoElemento(Type tipo) =>
        tipo.IsGenericType && typeof(System.Collections.IEnumerable).IsAssignableFrom(tipo) ? tipo.GenericTypeArguments[0] : tipo;
}
