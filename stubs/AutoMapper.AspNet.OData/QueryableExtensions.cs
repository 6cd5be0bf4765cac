// Stand-in for the AutoMapper.AspNetCore.OData.EFCore package (namespace AutoMapper.AspNet.OData),
// which no registry here serves. Written from its callers: GetQuery / GetQueryAsync project an
// IQueryable with AutoMapper's ProjectTo and apply the OData query options through
// Microsoft.AspNetCore.OData.
using System.Linq.Expressions;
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
        var filtrada = Filtra(Proyecta(query, mapper, options), options, Ajustes);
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
        var ajustes = Ajustes;
        if ((options.Filter is not null || options.OrderBy is not null) && EsJerarquia(options))
        {
            // La base de datos no filtra ni ordena sobre la proyección de una jerarquía: se hace en memoria,
            // donde un miembro de otro tipo derivado es nulo.
            proyectada = (await proyectada.ToListAsync()).AsQueryable();
            ajustes = AjustesEnMemoria;
        }

        var filtrada = Filtra(proyectada, options, ajustes);
        var enBaseDeDatos = filtrada is IAsyncEnumerable<TModel>;
        if (options.Count?.Value == true)
        {
            options.Request.ODataFeature().TotalCount = enBaseDeDatos ? await filtrada.LongCountAsync() : filtrada.LongCount();
        }

        var pagina = Pagina(filtrada, options);
        return enBaseDeDatos ? (await pagina.ToListAsync()).AsQueryable() : pagina;
    }

    private static readonly ODataQuerySettings Ajustes = new();

    private static readonly ODataQuerySettings AjustesEnMemoria = new() { HandleNullPropagation = HandleNullPropagationOption.True };

    private static IQueryable<TModel> Proyecta<TModel, TData>(IQueryable<TData> query, IMapper mapper, ODataQueryOptions<TModel> options)
    {
        var clausula = options.SelectExpand?.SelectExpandClause;
        // El serializador OData escribe las propiedades seleccionadas y las navegaciones expandidas.
        options.Request.ODataFeature().SelectExpandClause = clausula;

        var raiz = Expression.Parameter(typeof(TModel));
        var miembros = Miembros(raiz, clausula).Concat(Navegaciones(options).SelectMany(pasos => Ruta(raiz, pasos, null)))
            .Select(miembro => Expression.Lambda<Func<TModel, object>>(Expression.Convert(miembro, typeof(object)), raiz)).ToArray();
        return query.ProjectTo(mapper.ConfigurationProvider, null, miembros);
    }

    private static bool EsJerarquia<TModel>(ODataQueryOptions<TModel> options) =>
        options.Context.ElementType is IEdmStructuredType tipo && options.Context.Model.FindAllDerivedTypes(tipo).Any();

    private static IQueryable<TModel> Filtra<TModel>(IQueryable<TModel> query, ODataQueryOptions<TModel> options, ODataQuerySettings ajustes)
    {
        if (options.Filter is not null)
        {
            query = (IQueryable<TModel>)options.Filter.ApplyTo(query, ajustes);
        }

        return options.OrderBy is null ? query : options.OrderBy.ApplyTo(query, ajustes);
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
    /// Miembros a expandir desde origen: todos los valores, lo que nombra $select
    /// y las navegaciones de $expand con sus propios miembros.
    /// </summary>
    private static IEnumerable<Expression> Miembros(Expression origen, SelectExpandClause? clausula)
    {
        // Todos los valores, se seleccionen o no: $filter y $orderby actúan sobre cualquiera de ellos.
        var valores = EsValor(origen.Type) ? [] : origen.Type.GetProperties().Where(propiedad => EsValor(propiedad.PropertyType));
        return valores.Select(propiedad => (Expression)Expression.Property(origen, propiedad)).Concat((clausula?.SelectedItems ?? []).SelectMany(item => item switch
        {
            PathSelectItem seleccion => Ruta(origen, seleccion.SelectedPath.Select(segmento => segmento.Identifier), seleccion.SelectAndExpand),
            ExpandedNavigationSelectItem expansion => Ruta(origen, expansion.PathToNavigationProperty.Select(segmento => segmento.Identifier), expansion.SelectAndExpand),
            _ => []
        }));
    }

    /// <summary>
    /// Los miembros que recorren los pasos desde origen (un tipo derivado o un miembro cada uno) y,
    /// al final, lo que pide su cláusula; en una colección, sobre cada uno de sus elementos.
    /// </summary>
    private static IEnumerable<Expression> Ruta(Expression origen, IEnumerable<string> pasos, SelectExpandClause? clausula)
    {
        if (origen.Type.IsGenericType && typeof(System.Collections.IEnumerable).IsAssignableFrom(origen.Type))
        {
            var elemento = Expression.Parameter(origen.Type.GenericTypeArguments[0]);
            return Ruta(elemento, pasos, clausula).Select(cuerpo => (Expression)Expression.Call(
                typeof(Enumerable), nameof(Enumerable.Select), [elemento.Type, cuerpo.Type], origen, Expression.Lambda(cuerpo, elemento)));
        }

        var paso = pasos.FirstOrDefault();
        if (paso is null)
        {
            return Miembros(origen, clausula);
        }

        // AutoMapper solo resuelve rutas de texto en el tipo base: los miembros de un derivado se le nombran con una conversión.
        if (origen.Type.Assembly.GetType(paso) is { } derivado)
        {
            return Ruta(Expression.Convert(origen, derivado), pasos.Skip(1), clausula);
        }

        var miembro = origen.Type.GetProperty(paso, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
        if (miembro is null)
        {
            return [];
        }

        var acceso = Expression.Property(origen, miembro);
        return Ruta(acceso, pasos.Skip(1), clausula).Prepend(acceso);
    }

    /// <summary>
    /// Pasos desde la raíz de cada navegación que recorren $filter y $orderby.
    /// </summary>
    private static IEnumerable<IEnumerable<string>> Navegaciones<TModel>(ODataQueryOptions<TModel> options)
    {
        var raices = new List<QueryNode>();
        if (options.Filter is not null)
        {
            raices.Add(options.Filter.FilterClause.Expression);
        }

        for (var orden = options.OrderBy?.OrderByClause; orden is not null; orden = orden.ThenBy)
        {
            raices.Add(orden.Expression);
        }

        return raices.SelectMany(Nodos).Where(nodo => nodo is SingleNavigationNode or CollectionNavigationNode).Select(Pasos);
    }

    private static IEnumerable<QueryNode> Nodos(object? valor) => valor switch
    {
        QueryNode nodo => nodo.GetType().GetProperties().Where(propiedad => propiedad.GetIndexParameters().Length == 0)
            .SelectMany(propiedad => Nodos(propiedad.GetValue(nodo))).Prepend(nodo),
        IEnumerable<QueryNode> nodos => nodos.SelectMany(Nodos),
        _ => []
    };

    private static IEnumerable<string> Pasos(QueryNode? nodo) => nodo switch
    {
        SingleNavigationNode navegacion => [.. Pasos(navegacion.Source), navegacion.NavigationProperty.Name],
        CollectionNavigationNode navegacion => [.. Pasos(navegacion.Source), navegacion.NavigationProperty.Name],
        SingleResourceCastNode conversion => [.. Pasos(conversion.Source), conversion.StructuredTypeReference.FullName()],
        CollectionResourceCastNode conversion => [.. Pasos(conversion.Source), conversion.ItemStructuredType.FullName()],
        ResourceRangeVariableReferenceNode variable => Pasos(variable.RangeVariable.CollectionResourceNode),
        _ => []
    };

    private static bool EsValor(Type tipo) => tipo.IsValueType || tipo == typeof(string);
}
