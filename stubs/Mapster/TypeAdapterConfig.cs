// A replacement for Mapster's configuration types (TypeAdapterConfig, TypeAdapterSetter, NameMatchingStrategy),
// which no registry serves for net48: only the members the project calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Mapster
{
    /// <summary>
    /// How a source member name is matched to a destination member name.
    /// </summary>
    public class NameMatchingStrategy
    {
        private readonly Func<string, string> _converter;

        private NameMatchingStrategy(Func<string, string> converter)
        {
            _converter = converter;
        }

        /// <summary>Names must be the same.</summary>
        public static NameMatchingStrategy Exact { get; } = new NameMatchingStrategy(name => name);

        /// <summary>Names match whatever their case.</summary>
        public static NameMatchingStrategy IgnoreCase { get; } = new NameMatchingStrategy(name => name.ToLowerInvariant());

        /// <summary>PascalCase, camelCase and snake_case forms of one name match.</summary>
        public static NameMatchingStrategy Flexible { get; } = new NameMatchingStrategy(name => name.Replace("_", "").ToLowerInvariant());

        internal string Key(string name) => _converter(name);
    }

    /// <summary>
    /// Settings of one pair of types (or of all of them, for GlobalSettings.Default).
    /// </summary>
    public class TypeAdapterSetter
    {
        internal TypeAdapterSetter(TypeAdapterConfig config)
        {
            Config = config;
        }

        internal TypeAdapterConfig Config { get; }

        internal NameMatchingStrategy Strategy { get; private set; }

        public TypeAdapterSetter NameMatchingStrategy(NameMatchingStrategy value)
        {
            Strategy = value;
            return this;
        }
    }

    /// <summary>
    /// Settings of the pair TSource to TDestination.
    /// </summary>
    public class TypeAdapterSetter<TSource, TDestination> : TypeAdapterSetter
    {
        internal TypeAdapterSetter(TypeAdapterConfig config) : base(config)
        {
        }

        /// <summary>
        /// A source of the derived type TDerivedSource is mapped to TDerivedDestination.
        /// </summary>
        public TypeAdapterSetter<TSource, TDestination> Include<TDerivedSource, TDerivedDestination>()
            where TDerivedSource : class, TSource
            where TDerivedDestination : class, TDestination
        {
            Config.AddInclude(typeof(TSource), typeof(TDestination), typeof(TDerivedSource), typeof(TDerivedDestination));
            return this;
        }
    }

    /// <summary>
    /// The mapping settings; GlobalSettings is the set Adapt uses.
    /// </summary>
    public class TypeAdapterConfig
    {
        private readonly ConcurrentDictionary<(Type, Type), Dictionary<Type, Type>> _includes = new ConcurrentDictionary<(Type, Type), Dictionary<Type, Type>>();

        public TypeAdapterConfig()
        {
            Default = new TypeAdapterSetter(this);
        }

        public static TypeAdapterConfig GlobalSettings { get; } = new TypeAdapterConfig();

        public TypeAdapterSetter Default { get; }

        internal NameMatchingStrategy Strategy => Default.Strategy ?? NameMatchingStrategy.Exact;

        /// <summary>
        /// Builds the member maps of every pair registered so far, so that a pair that cannot be
        /// mapped fails here rather than at the first Adapt.
        /// </summary>
        public void Compile()
        {
            foreach (var pair in _includes)
            {
                TypeMapper.For(this).GetPlan(pair.Key.Item1, pair.Key.Item2);
                lock (pair.Value)
                {
                    foreach (var derived in pair.Value)
                    {
                        TypeMapper.For(this).GetPlan(derived.Key, derived.Value);
                    }
                }
            }
        }

        internal void ClearIncludes(Type source, Type destination)
        {
            _includes.TryRemove((source, destination), out _);
        }

        internal void AddInclude(Type source, Type destination, Type derivedSource, Type derivedDestination)
        {
            var map = _includes.GetOrAdd((source, destination), _ => new Dictionary<Type, Type>());
            lock (map)
            {
                map[derivedSource] = derivedDestination;
            }
        }

        /// <summary>
        /// The destination type for a source whose runtime type is derived from the declared one.
        /// </summary>
        internal Type FindInclude(Type source, Type destination, Type runtimeSource)
        {
            if (_includes.TryGetValue((source, destination), out var map))
            {
                lock (map)
                {
                    if (map.TryGetValue(runtimeSource, out var derived))
                    {
                        return derived;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Settings of the pair TSource to TDestination in GlobalSettings.
    /// </summary>
    public static class TypeAdapterConfig<TSource, TDestination>
    {
        /// <summary>
        /// Starts the settings of the pair anew.
        /// </summary>
        public static TypeAdapterSetter<TSource, TDestination> NewConfig()
        {
            TypeAdapterConfig.GlobalSettings.ClearIncludes(typeof(TSource), typeof(TDestination));
            return new TypeAdapterSetter<TSource, TDestination>(TypeAdapterConfig.GlobalSettings);
        }
    }
}
