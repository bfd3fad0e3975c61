/*
 * Stand-in for the AgileObjects.AgileMapper package (not served here), written from the project's
 * calls: Map(source).ToANew<T>() / .Over(target), configured member pairs, number conversion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using AgileObjects.AgileMapper.Configuration;

namespace AgileObjects.AgileMapper
{
    public static class Mapper
    {
        private static readonly List<MemberPair> Pairs = new List<MemberPair>();

        /// <summary>Entry point for loading configuration classes.</summary>
        public static MapperSettings WhenMapping { get; } = new MapperSettings();

        public static MappingSource<TSource> Map<TSource>(TSource source)
        {
            return new MappingSource<TSource>(source);
        }

        internal static void AddPair(MemberPair pair)
        {
            lock (Pairs)
            {
                Pairs.Add(pair);
            }
        }

        /// <summary>
        /// Copies each member readable on the source type to the same-named member writable on the
        /// target type, then applies the configured pairs whose types match. Only the members the
        /// two types declare are touched (their base interfaces included when they are interfaces).
        /// </summary>
        internal static void MapMembers(object source, Type sourceType, object target, Type targetType)
        {
            if (sourceType == typeof(object)) sourceType = source.GetType();
            if (targetType == typeof(object)) targetType = target.GetType();

            var readable = Members(sourceType, read: true);
            foreach (var member in Members(targetType, read: false).Values)
            {
                if (readable.TryGetValue(member.Name, out var from))
                {
                    SetConverted(target, member, GetValue(from, source));
                }
            }

            MemberPair[] pairs;
            lock (Pairs)
            {
                pairs = Pairs.ToArray();
            }
            foreach (var pair in pairs)
            {
                if ((pair.SourceType.IsAssignableFrom(sourceType) || pair.SourceType.IsInstanceOfType(source))
                    && (pair.TargetType.IsAssignableFrom(targetType) || pair.TargetType.IsInstanceOfType(target)))
                {
                    SetConverted(target, pair.TargetMember, pair.Read(source));
                }
            }
        }

        private static Dictionary<string, MemberInfo> Members(Type type, bool read)
        {
            var types = type.IsInterface ? new[] { type }.Concat(type.GetInterfaces()) : new[] { type };
            var found = new Dictionary<string, MemberInfo>();
            foreach (var t in types)
            {
                // Public instance members only; the most derived one wins where a member is hidden.
                var members = t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.GetIndexParameters().Length == 0
                        && (read ? p.GetGetMethod() != null : p.GetSetMethod() != null))
                    .Cast<MemberInfo>()
                    .Concat(t.GetFields(BindingFlags.Public | BindingFlags.Instance)
                        .Where(f => read || !f.IsInitOnly))
                    .OrderByDescending(m => Depth(m.DeclaringType));
                foreach (var m in members)
                {
                    found.TryAdd(m.Name, m);
                }
            }
            return found;
        }

        private static int Depth(Type type)
        {
            var depth = 0;
            for (; type != null; type = type.BaseType) depth++;
            return depth;
        }

        private static object GetValue(MemberInfo member, object instance)
        {
            return member is PropertyInfo p ? p.GetValue(instance) : ((FieldInfo)member).GetValue(instance);
        }

        private static void SetConverted(object target, MemberInfo member, object value)
        {
            var type = member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType;
            if (!TryConvert(value, type, out var converted)) return;
            if (member is PropertyInfo property) property.SetValue(target, converted);
            else ((FieldInfo)member).SetValue(target, converted);
        }

        private static readonly HashSet<Type> Numbers = new HashSet<Type>
        {
            typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(int), typeof(uint),
            typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(decimal)
        };

        /// <summary>
        /// Same or assignable types pass as they are; numbers convert between each other, and
        /// enums to and from numbers. Anything else, or a value out of range, is not converted.
        /// </summary>
        internal static bool TryConvert(object value, Type type, out object result)
        {
            result = null;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null) return !type.IsValueType || underlying != type;
            if (underlying.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }

            var number = value is Enum ? Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())) : value;
            if (!Numbers.Contains(number.GetType())) return false;
            try
            {
                if (underlying.IsEnum)
                {
                    result = Enum.ToObject(underlying, Convert.ChangeType(number, Enum.GetUnderlyingType(underlying), CultureInfo.InvariantCulture));
                    return true;
                }
                if (Numbers.Contains(underlying))
                {
                    result = Convert.ChangeType(number, underlying, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (OverflowException)
            {
            }
            return false;
        }
    }

    /// <summary>The object handed to Map, waiting for the kind of mapping.</summary>
    public class MappingSource<TSource>
    {
        private readonly TSource _source;

        internal MappingSource(TSource source)
        {
            _source = source;
        }

        /// <summary>Creates a new TResult and maps the source onto it; null for a null source.</summary>
        public TResult ToANew<TResult>() where TResult : new()
        {
            if (_source == null) return default;
            var result = new TResult();
            Mapper.MapMembers(_source, typeof(TSource), result, typeof(TResult));
            return result;
        }

        /// <summary>Overwrites the target's members with the source's and returns the target.</summary>
        public TTarget Over<TTarget>(TTarget target)
        {
            if (_source != null && target != null)
            {
                Mapper.MapMembers(_source, typeof(TSource), target, typeof(TTarget));
            }
            return target;
        }
    }

    /// <summary>Mapper.WhenMapping: global settings.</summary>
    public class MapperSettings
    {
        internal MapperSettings()
        {
        }

        public ConfigurationLoader UseConfigurations { get; } = new ConfigurationLoader();
    }

    public class ConfigurationLoader
    {
        internal ConfigurationLoader()
        {
        }

        /// <summary>Creates the configuration class and runs its Configure.</summary>
        public void From<TConfiguration>() where TConfiguration : MapperConfiguration, new()
        {
            new TConfiguration().Apply();
        }
    }

    internal class MemberPair
    {
        public Type SourceType;
        public Type TargetType;
        public Func<object, object> Read;
        public MemberInfo TargetMember;
    }
}
