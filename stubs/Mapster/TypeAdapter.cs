// A replacement for Mapster's Adapt extension methods and its run-time mapper, which no registry serves
// for net48. Like Mapster it copies matching public members into a new object, going down into nested
// objects, lists, arrays and dictionaries, so that a mapping to the same type is a deep copy.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Mapster
{
    public static class TypeAdapterExtensions
    {
        /// <summary>
        /// Maps the object (by its run-time type) to a new TDestination.
        /// </summary>
        public static TDestination Adapt<TDestination>(this object source)
        {
            if (source == null) return default(TDestination);
            return (TDestination)TypeMapper.For(TypeAdapterConfig.GlobalSettings).Map(source, source.GetType(), typeof(TDestination));
        }

        /// <summary>
        /// Maps the object to a new TDestination.
        /// </summary>
        public static TDestination Adapt<TSource, TDestination>(this TSource source)
        {
            if (source == null) return default(TDestination);
            return (TDestination)TypeMapper.For(TypeAdapterConfig.GlobalSettings).Map(source, typeof(TSource), typeof(TDestination));
        }

        /// <summary>
        /// Copies the object's members into an existing destination.
        /// </summary>
        public static TDestination Adapt<TSource, TDestination>(this TSource source, TDestination destination)
        {
            if (source == null) return destination;
            TypeMapper.For(TypeAdapterConfig.GlobalSettings).MapInto(source, typeof(TSource), destination);
            return destination;
        }

        public static TypeAdapterBuilder<TSource> BuildAdapter<TSource>(this TSource source)
        {
            return new TypeAdapterBuilder<TSource>(source, TypeAdapterConfig.GlobalSettings);
        }
    }

    /// <summary>
    /// A mapping of one source object waiting for its destination type.
    /// </summary>
    public class TypeAdapterBuilder<TSource>
    {
        private readonly TSource _source;
        private readonly TypeAdapterConfig _config;

        internal TypeAdapterBuilder(TSource source, TypeAdapterConfig config)
        {
            _source = source;
            _config = config;
        }

        public TDestination AdaptToType<TDestination>()
        {
            if (_source == null) return default(TDestination);
            return (TDestination)TypeMapper.For(_config).Map(_source, typeof(TSource), typeof(TDestination));
        }
    }

    /// <summary>
    /// Maps objects by the settings of one TypeAdapterConfig; the member plans are kept per type pair.
    /// </summary>
    internal class TypeMapper
    {
        private static readonly ConditionalWeakTable<TypeAdapterConfig, TypeMapper> Mappers = new ConditionalWeakTable<TypeAdapterConfig, TypeMapper>();

        private readonly TypeAdapterConfig _config;
        /// <summary>
        /// The plans are read by reflection, and every member value is read and written by
        /// reflection on each call, whereas Mapster compiles a mapping function once per type pair.
        /// </summary>
        private readonly ConcurrentDictionary<(Type, Type, NameMatchingStrategy), List<MemberLink>> _plans = new ConcurrentDictionary<(Type, Type, NameMatchingStrategy), List<MemberLink>>();

        private TypeMapper(TypeAdapterConfig config)
        {
            _config = config;
        }

        public static TypeMapper For(TypeAdapterConfig config) => Mappers.GetValue(config, c => new TypeMapper(c));

        /// <summary>
        /// One destination member and the source member it is filled from.
        /// </summary>
        private class MemberLink
        {
            public MemberInfo Source;
            public MemberInfo Destination;
            public Type SourceType;
            public Type DestinationType;
        }

        public object Map(object source, Type sourceType, Type destinationType)
        {
            return Map(source, sourceType, destinationType, new Dictionary<object, object>(ReferenceComparer.Instance));
        }

        public void MapInto(object source, Type sourceType, object destination)
        {
            var refs = new Dictionary<object, object>(ReferenceComparer.Instance);
            refs[source] = destination;
            CopyMembers(source, destination, refs);
        }

        /// <summary>
        /// The member plan of a pair, built on first use.
        /// </summary>
        public void GetPlan(Type sourceType, Type destinationType)
        {
            Plan(sourceType, destinationType);
        }

        private object Map(object source, Type sourceType, Type destinationType, Dictionary<object, object> refs)
        {
            if (source == null)
            {
                return destinationType.IsValueType && Nullable.GetUnderlyingType(destinationType) == null
                    ? Activator.CreateInstance(destinationType)
                    : null;
            }
            if (destinationType == typeof(object) || typeof(Delegate).IsAssignableFrom(destinationType))
            {
                return source;
            }
            var underlying = Nullable.GetUnderlyingType(destinationType);
            if (underlying != null)
            {
                destinationType = underlying;
            }
            var runtimeType = source.GetType();
            if (IsSimple(destinationType) || IsSimple(runtimeType))
            {
                return Convert(source, destinationType);
            }
            if (destinationType.IsValueType && destinationType == runtimeType)
            {
                return source;
            }
            // References are kept on every mapping here: a source object reached twice in one call
            // gives the same destination object, and cycles end, which Mapster does only when
            // PreserveReference is turned on.
            if (refs.TryGetValue(source, out var done) && destinationType.IsInstanceOfType(done))
            {
                return done;
            }
            var included = _config.FindInclude(sourceType, destinationType, runtimeType);
            if (included != null)
            {
                destinationType = included;
            }
            if (source is IDictionary dictionary && IsDictionary(destinationType, out var keyType, out var valueType))
            {
                return MapDictionary(dictionary, destinationType, keyType, valueType, refs);
            }
            if (source is IEnumerable items && ElementType(destinationType) is Type elementType)
            {
                return MapCollection(source, items, destinationType, elementType, refs);
            }
            var destination = Create(source, destinationType, refs);
            if (destination == null)
            {
                if (destinationType.IsInstanceOfType(source))
                {
                    return source;
                }
                throw new InvalidOperationException($"Cannot create {destinationType.FullName} to map {runtimeType.FullName}");
            }
            refs[source] = destination;
            CopyMembers(source, destination, refs);
            return destination;
        }

        private void CopyMembers(object source, object destination, Dictionary<object, object> refs)
        {
            foreach (var link in Plan(source.GetType(), destination.GetType()))
            {
                var value = link.Source is PropertyInfo sp ? sp.GetValue(source, null) : ((FieldInfo)link.Source).GetValue(source);
                var mapped = Map(value, link.SourceType, link.DestinationType, refs);
                if (link.Destination is PropertyInfo dp)
                {
                    dp.SetValue(destination, mapped, null);
                }
                else
                {
                    ((FieldInfo)link.Destination).SetValue(destination, mapped);
                }
            }
        }

        private List<MemberLink> Plan(Type sourceType, Type destinationType)
        {
            var strategy = _config.Strategy;
            return _plans.GetOrAdd((sourceType, destinationType, strategy), key =>
            {
                var sources = new Dictionary<string, MemberInfo>();
                foreach (var member in Readable(sourceType))
                {
                    var name = strategy.Key(MappedName(member));
                    if (!sources.ContainsKey(name))
                    {
                        sources.Add(name, member);
                    }
                }
                var links = new List<MemberLink>();
                foreach (var member in Writable(destinationType))
                {
                    if (sources.TryGetValue(strategy.Key(MappedName(member)), out var from) && CanMap(MemberType(from), MemberType(member)))
                    {
                        links.Add(new MemberLink
                        {
                            Source = from,
                            Destination = member,
                            SourceType = MemberType(from),
                            DestinationType = MemberType(member)
                        });
                    }
                }
                return links;
            });
        }

        private static IEnumerable<MemberInfo> Readable(Type type)
        {
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null && !Ignored(p))
                {
                    yield return p;
                }
            }
            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!Ignored(f))
                {
                    yield return f;
                }
            }
        }

        private static IEnumerable<MemberInfo> Writable(Type type)
        {
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.GetIndexParameters().Length == 0 && p.GetSetMethod() != null && !Ignored(p))
                {
                    // A property hidden with 'new' appears once per declaring type; the most derived wins.
                    if (p.DeclaringType != type && type.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) != null)
                    {
                        continue;
                    }
                    yield return p;
                }
            }
            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!f.IsInitOnly && !Ignored(f))
                {
                    yield return f;
                }
            }
        }

        private static bool Ignored(MemberInfo member) => member.IsDefined(typeof(AdaptIgnoreAttribute), true);

        private static string MappedName(MemberInfo member)
        {
            var attr = (AdaptMemberAttribute)member.GetCustomAttributes(typeof(AdaptMemberAttribute), true).FirstOrDefault();
            return attr?.Name ?? member.Name;
        }

        private static Type MemberType(MemberInfo member) => member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType;

        /// <summary>
        /// A simple value (number, text, date...) and an object with members do not map into each other, except into
        /// text; a destination member of the other kind is left as it is, so one such member does not fail the whole copy.
        /// </summary>
        private static bool CanMap(Type sourceType, Type destinationType)
        {
            return sourceType == typeof(object) || destinationType == typeof(object) || destinationType == typeof(string)
                || IsSimple(sourceType) == IsSimple(destinationType);
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan)
                || type == typeof(Guid);
        }

        private static object Convert(object source, Type destinationType)
        {
            if (destinationType.IsInstanceOfType(source))
            {
                return source;
            }
            if (destinationType == typeof(string))
            {
                return System.Convert.ToString(source, CultureInfo.InvariantCulture);
            }
            if (destinationType.IsEnum)
            {
                if (source is string text)
                {
                    return string.IsNullOrEmpty(text) ? Activator.CreateInstance(destinationType) : Enum.Parse(destinationType, text, true);
                }
                return Enum.ToObject(destinationType, System.Convert.ChangeType(source, Enum.GetUnderlyingType(destinationType), CultureInfo.InvariantCulture));
            }
            if (source is Enum)
            {
                source = System.Convert.ChangeType(source, Enum.GetUnderlyingType(source.GetType()), CultureInfo.InvariantCulture);
            }
            if (destinationType == typeof(Guid) && source is string guid)
            {
                return Guid.Parse(guid);
            }
            if (source is IConvertible && typeof(IConvertible).IsAssignableFrom(destinationType))
            {
                return System.Convert.ChangeType(source, destinationType, CultureInfo.InvariantCulture);
            }
            throw new InvalidCastException($"Cannot map {source.GetType().FullName} to {destinationType.FullName}");
        }

        private static bool IsDictionary(Type type, out Type keyType, out Type valueType)
        {
            var dict = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDictionary<,>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
            if (dict == null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IReadOnlyDictionary<,>))
            {
                dict = type;
            }
            keyType = dict?.GetGenericArguments()[0];
            valueType = dict?.GetGenericArguments()[1];
            return dict != null;
        }

        private static Type ElementType(Type type)
        {
            if (type == typeof(string)) return null;
            if (type.IsArray) return type.GetElementType();
            var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0];
        }

        private object MapDictionary(IDictionary source, Type destinationType, Type keyType, Type valueType, Dictionary<object, object> refs)
        {
            var concrete = destinationType.IsInterface ? typeof(Dictionary<,>).MakeGenericType(keyType, valueType) : destinationType;
            var result = (IDictionary)Activator.CreateInstance(concrete);
            refs[source] = result;
            foreach (DictionaryEntry entry in source)
            {
                var key = Map(entry.Key, entry.Key.GetType(), keyType, refs);
                result[key] = Map(entry.Value, entry.Value?.GetType() ?? valueType, valueType, refs);
            }
            return result;
        }

        private object MapCollection(object source, IEnumerable items, Type destinationType, Type elementType, Dictionary<object, object> refs)
        {
            var sourceElement = ElementType(source.GetType()) ?? typeof(object);
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (var item in items)
            {
                list.Add(Map(item, sourceElement, elementType, refs));
            }
            if (destinationType.IsArray)
            {
                var array = Array.CreateInstance(elementType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (destinationType.IsAssignableFrom(list.GetType()))
            {
                return list;
            }
            var concrete = destinationType;
            if (destinationType.IsInterface)
            {
                concrete = typeof(HashSet<>).MakeGenericType(elementType);
                if (!destinationType.IsAssignableFrom(concrete))
                {
                    throw new InvalidOperationException($"Cannot create {destinationType.FullName}");
                }
            }
            var result = Activator.CreateInstance(concrete);
            var add = concrete.GetMethod("Add", new[] { elementType });
            foreach (var item in list)
            {
                add.Invoke(result, new[] { item });
            }
            return result;
        }

        /// <summary>
        /// A new destination by its parameterless constructor, or else by a constructor whose
        /// parameters all match source members by name; null when there is neither.
        /// </summary>
        private object Create(object source, Type destinationType, Dictionary<object, object> refs)
        {
            if (destinationType.IsAbstract || destinationType.IsInterface)
            {
                return null;
            }
            if (destinationType.IsValueType)
            {
                return Activator.CreateInstance(destinationType);
            }
            var ctor = destinationType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                return ctor.Invoke(null);
            }
            var strategy = _config.Strategy;
            var sources = Readable(source.GetType()).GroupBy(m => strategy.Key(MappedName(m))).ToDictionary(g => g.Key, g => g.First());
            foreach (var candidate in destinationType.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = candidate.GetParameters();
                if (parameters.Length == 0 || !parameters.All(p => sources.ContainsKey(strategy.Key(p.Name))))
                {
                    continue;
                }
                var args = parameters.Select(p =>
                {
                    var from = sources[strategy.Key(p.Name)];
                    var value = from is PropertyInfo sp ? sp.GetValue(source, null) : ((FieldInfo)from).GetValue(source);
                    return Map(value, MemberType(from), p.ParameterType, refs);
                }).ToArray();
                return candidate.Invoke(args);
            }
            return null;
        }

        private class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y) => ReferenceEquals(x, y);

            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
