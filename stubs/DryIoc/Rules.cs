// Stand-in for DryIoc 4.x: container rules, reuse, Made / Parameters / FactoryMethod selectors and the small types they use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DryIoc
{
    /// <summary>What a registration does when the service (with the same key) is already registered.</summary>
    public enum IfAlreadyRegistered { AppendNotKeyed, Throw, Keep, Replace, AppendNewImplementation }

    /// <summary>What a resolve does when the service cannot be built.</summary>
    public enum IfUnresolved { Throw, ReturnDefault, ReturnDefaultIfNotRegistered }

    /// <summary>Thrown for invalid registrations and unresolvable services.</summary>
    public class ContainerException : InvalidOperationException
    {
        public ContainerException(string message, Exception innerException = null) : base(message, innerException) { }
    }

    /// <summary>Lifetime of a resolved service.</summary>
    public interface IReuse { }

    public static class Reuse
    {
        private sealed class NamedReuse : IReuse
        {
            private readonly string _name;
            public NamedReuse(string name) { _name = name; }
            public override string ToString() => _name;
        }

        /// <summary>A new object on every resolve (the same as passing no reuse).</summary>
        public static readonly IReuse Transient = new NamedReuse("Transient");

        /// <summary>One object per registration and container, disposed with the container.</summary>
        public static readonly IReuse Singleton = new NamedReuse("Singleton");
    }

    /// <summary>Scope context accepted by the container constructor; this stand-in has no scopes and does not use it.</summary>
    public interface IScopeContext : IDisposable { }

    /// <summary>Describes the service being resolved and the chain of services that asked for it.</summary>
    public sealed class Request
    {
        internal Request(IContainer container, Type serviceType, object serviceKey, Request parent)
        {
            Container = container;
            ServiceType = serviceType;
            ServiceKey = serviceKey;
            Parent = parent;
        }

        public IContainer Container { get; }
        public Type ServiceType { get; }
        public object ServiceKey { get; }
        public Type ImplementationType { get; internal set; }
        public Request Parent { get; }

        public override string ToString()
        {
            var text = ServiceType == null ? "{empty}" : ServiceType.FullName;
            if (ServiceKey != null) text += " with key " + ServiceKey;
            if (ImplementationType != null && ImplementationType != ServiceType) text += " (implemented by " + ImplementationType.FullName + ")";
            return Parent == null ? text : text + Environment.NewLine + "  in " + Parent;
        }
    }

    /// <summary>Registration options.</summary>
    public class Setup
    {
        public static readonly Setup Default = new Setup();

        /// <summary>True when the container must not dispose the object it holds for this registration.</summary>
        public bool PreventDisposal { get; private set; }

        public static Setup With(bool preventDisposal = false) => new Setup { PreventDisposal = preventDisposal };
    }

    /// <summary>Chooses the constructor used to build an implementation.</summary>
    public sealed class FactoryMethodSelector
    {
        internal FactoryMethodSelector(bool includeNonPublic) { IncludeNonPublic = includeNonPublic; }

        internal bool IncludeNonPublic { get; }
    }

    public static class FactoryMethod
    {
        /// <summary>The public constructor with the most parameters that can all be supplied.</summary>
        public static readonly FactoryMethodSelector ConstructorWithResolvableArguments = new FactoryMethodSelector(false);

        /// <summary>As <see cref="ConstructorWithResolvableArguments"/>, non-public constructors included.</summary>
        public static readonly FactoryMethodSelector ConstructorWithResolvableArgumentsIncludingNonPublic = new FactoryMethodSelector(true);
    }

    /// <summary>Per-parameter value rules: a custom value, or a keyed service.</summary>
    public sealed class ParameterSelector
    {
        internal sealed class Rule
        {
            public Func<ParameterInfo, bool> Matches;
            public Func<Request, object> GetValue;
            public object ServiceKey;
            public IfUnresolved IfUnresolved;
        }

        private readonly Rule[] _rules;

        internal ParameterSelector(Rule[] rules) { _rules = rules; }

        internal ParameterSelector With(Rule rule) => new ParameterSelector(_rules.Concat(new[] { rule }).ToArray());

        /// <summary>The last added rule that matches the parameter, or null.</summary>
        internal Rule Find(ParameterInfo parameter) => _rules.LastOrDefault(r => r.Matches(parameter));
    }

    public static class Parameters
    {
        /// <summary>Start of a parameter rule chain: <c>Parameters.Of.Type&lt;string&gt;(_ =&gt; value)</c>.</summary>
        public static readonly ParameterSelector Of = new ParameterSelector(new ParameterSelector.Rule[0]);

        /// <summary>Parameters that accept a <typeparamref name="T"/> get the value of <paramref name="getCustomValue"/>.</summary>
        public static ParameterSelector Type<T>(this ParameterSelector source, Func<Request, T> getCustomValue) =>
            source.Type(typeof(T), r => getCustomValue(r));

        public static ParameterSelector Type(this ParameterSelector source, Type parameterType, Func<Request, object> getCustomValue) =>
            source.With(new ParameterSelector.Rule { Matches = p => p.ParameterType.IsAssignableFrom(parameterType), GetValue = getCustomValue });

        /// <summary>Parameters that accept a <typeparamref name="T"/> get the service registered under <paramref name="serviceKey"/>.</summary>
        public static ParameterSelector Type<T>(this ParameterSelector source, object serviceKey, IfUnresolved ifUnresolved = IfUnresolved.Throw) =>
            source.With(new ParameterSelector.Rule { Matches = p => p.ParameterType.IsAssignableFrom(typeof(T)), ServiceKey = serviceKey, IfUnresolved = ifUnresolved });

        public static ParameterSelector Name(this ParameterSelector source, string name, Func<Request, object> getCustomValue) =>
            source.With(new ParameterSelector.Rule { Matches = p => p.Name == name, GetValue = getCustomValue });

        public static ParameterSelector Name(this ParameterSelector source, string name, object serviceKey, IfUnresolved ifUnresolved = IfUnresolved.Throw) =>
            source.With(new ParameterSelector.Rule { Matches = p => p.Name == name, ServiceKey = serviceKey, IfUnresolved = ifUnresolved });
    }

    /// <summary>How a registration is made: constructor selection and parameter rules.</summary>
    public sealed class Made
    {
        public static readonly Made Default = new Made(null, null);

        private Made(FactoryMethodSelector factoryMethod, ParameterSelector parameters)
        {
            FactoryMethod = factoryMethod;
            Parameters = parameters;
        }

        public FactoryMethodSelector FactoryMethod { get; }
        public ParameterSelector Parameters { get; }

        public static Made Of(FactoryMethodSelector factoryMethod = null, ParameterSelector parameters = null) => new Made(factoryMethod, parameters);

        public static implicit operator Made(ParameterSelector parameters) => new Made(null, parameters);

        public static implicit operator Made(FactoryMethodSelector factoryMethod) => new Made(factoryMethod, null);
    }

    /// <summary>Picks one of several default registrations of a service.</summary>
    public delegate Factory FactorySelector(Request request, KeyValuePair<object, Factory>[] factories);

    /// <summary>Immutable container rules; each With... returns a changed copy.</summary>
    public sealed class Rules
    {
        public static readonly Rules Default = new Rules();

        private Rules() { }

        /// <summary>Constructor selection; null means "the single public constructor".</summary>
        public FactoryMethodSelector FactoryMethod { get; private set; }

        /// <summary>Parameter rules applied to every registration that has none of its own for a parameter.</summary>
        public ParameterSelector Parameters { get; private set; }

        /// <summary>When set, unregistered concrete classes for which it answers true are built as transients.</summary>
        public Func<Request, bool> AutoConcreteTypeResolution { get; private set; }

        public IfAlreadyRegistered DefaultIfAlreadyRegistered { get; private set; } = IfAlreadyRegistered.AppendNotKeyed;

        /// <summary>When true, disposable transients are kept and disposed with the container.</summary>
        public bool TrackingDisposableTransients { get; private set; }

        /// <summary>Picks among several default registrations; null means such a resolve throws.</summary>
        public FactorySelector FactorySelector { get; private set; }

        private Rules Copy(Action<Rules> change)
        {
            var copy = (Rules)MemberwiseClone();
            change(copy);
            return copy;
        }

        public Rules With(FactoryMethodSelector factoryMethod = null, ParameterSelector parameters = null) =>
            Copy(r =>
            {
                r.FactoryMethod = factoryMethod ?? FactoryMethod;
                r.Parameters = parameters ?? Parameters;
            });

        public Rules With(Made made) => With(made?.FactoryMethod, made?.Parameters);

        public Rules WithAutoConcreteTypeResolution(Func<Request, bool> condition = null) =>
            Copy(r => r.AutoConcreteTypeResolution = condition ?? (_ => true));

        public Rules WithDefaultIfAlreadyRegistered(IfAlreadyRegistered rule) => Copy(r => r.DefaultIfAlreadyRegistered = rule);

        public Rules WithTrackingDisposableTransients() => Copy(r => r.TrackingDisposableTransients = true);

        public Rules WithFactorySelector(FactorySelector rule) => Copy(r => r.FactorySelector = rule);

        /// <summary>Selector that takes the most recently registered default.</summary>
        public static FactorySelector SelectLastRegisteredFactory() => (request, factories) => factories.Last().Value;

        /// <summary>Func&lt;T&gt; and Lazy&lt;T&gt; of any resolvable T are always available in this container; kept for callers that ask for it.</summary>
        public Rules WithFuncAndLazyWithoutRegistration() => this;

        /// <summary>This container never refuses disposable transients; kept for callers that ask for it.</summary>
        public Rules WithoutThrowOnRegisteringDisposableTransient() => this;
    }
}
