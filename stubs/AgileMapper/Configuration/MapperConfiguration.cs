/*
 * Stand-in for the AgileObjects.AgileMapper package: the configuration base class. Configure()
 * pairs members whose names differ:
 *   WhenMapping.From<A>().To<B>().Map(a => a.X).To(b => b.Y).Map(a => a.Z).To(b => b.W);
 * A pair works in the one direction it names; declare a second From<B>().To<A>() block for the other.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace AgileObjects.AgileMapper.Configuration
{
    public abstract class MapperConfiguration
    {
        protected PairSettings WhenMapping { get; } = new PairSettings();

        protected abstract void Configure();

        internal void Apply()
        {
            Configure();
        }
    }

    public class PairSettings
    {
        internal PairSettings()
        {
        }

        public SourceSettings<TSource> From<TSource>()
        {
            return new SourceSettings<TSource>();
        }
    }

    public class SourceSettings<TSource>
    {
        internal SourceSettings()
        {
        }

        public PairConfigurator<TSource, TTarget> To<TTarget>()
        {
            return new PairConfigurator<TSource, TTarget>();
        }
    }

    public class PairConfigurator<TSource, TTarget>
    {
        internal PairConfigurator()
        {
        }

        /// <summary>The source side of a pair: any value computed from the source.</summary>
        public PairTarget<TSource, TTarget, TValue> Map<TValue>(Func<TSource, TValue> sourceValue)
        {
            return new PairTarget<TSource, TTarget, TValue>(this, sourceValue);
        }
    }

    public class PairTarget<TSource, TTarget, TValue>
    {
        private readonly PairConfigurator<TSource, TTarget> _configurator;
        private readonly Func<TSource, TValue> _sourceValue;

        internal PairTarget(PairConfigurator<TSource, TTarget> configurator, Func<TSource, TValue> sourceValue)
        {
            _configurator = configurator;
            _sourceValue = sourceValue;
        }

        /// <summary>The target side of a pair: a writable property or field of the target.</summary>
        public PairConfigurator<TSource, TTarget> To<TMember>(Expression<Func<TTarget, TMember>> targetMember)
        {
            var body = targetMember.Body is UnaryExpression { NodeType: ExpressionType.Convert } convert
                ? convert.Operand
                : targetMember.Body;
            if (body is not MemberExpression { Member: PropertyInfo { CanWrite: true } or FieldInfo { IsInitOnly: false } } member)
            {
                throw new ArgumentException("The target must be a writable property or field of " + typeof(TTarget).Name, nameof(targetMember));
            }

            var read = _sourceValue;
            Mapper.AddPair(new MemberPair
            {
                SourceType = typeof(TSource),
                TargetType = typeof(TTarget),
                Read = source => read((TSource)source),
                TargetMember = member.Member
            });
            return _configurator;
        }
    }
}
