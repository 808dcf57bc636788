// Stand-in for the Adic dependency-injection container, written for this project's callers: bindings to
// instances, singletons (constructor parameters resolved) and tagged scene objects, ids, [Inject] fields and
// properties, binding setups found by namespace and priority, and the context root that keeps the containers of
// the scene so that behaviours and FSM actions can be injected.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Adic.Cache;
using Adic.Container;
using UnityEngine;

namespace Adic
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class InjectAttribute : Attribute
    {
        public readonly object identifier;
        public InjectAttribute() { }
        public InjectAttribute(object identifier) { this.identifier = identifier; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BindingPriority : Attribute
    {
        public readonly int priority;
        public BindingPriority(int priority = 1) { this.priority = priority; }
    }

    public interface IBindingsSetup
    {
        void SetupBindings(IInjectionContainer container);
    }

    public interface IContainerExtension
    {
        void OnRegister(IInjectionContainer container);
    }

    /// <summary>Lets a container take bindings to scene objects, such as ToGameObjectWithTag.</summary>
    public sealed class UnityBindingContainerExtension : IContainerExtension
    {
        public void OnRegister(IInjectionContainer container) { }
    }

    public sealed class Binding
    {
        internal Type type;
        internal object identifier;
        internal Func<object> value;
    }

    public sealed class BindingConditionFactory
    {
        private readonly Binding binding;
        internal BindingConditionFactory(Binding binding) { this.binding = binding; }

        /// <summary>Resolves the binding only for injections that ask for this id.</summary>
        public BindingConditionFactory As(object identifier)
        {
            binding.identifier = identifier;
            return this;
        }
    }

    public sealed class BindingFactory
    {
        internal readonly InjectionContainer container;
        internal readonly Type type;

        internal BindingFactory(InjectionContainer container, Type type)
        {
            this.container = container;
            this.type = type;
        }

        public BindingConditionFactory To(object instance) { return container.AddBinding(type, () => instance); }

        /// <summary>One instance of the bound type, made on first use with its constructor parameters resolved.</summary>
        public BindingConditionFactory ToSingleton()
        {
            object instance = null;
            return container.AddBinding(type, () => instance ?? (instance = container.Create(type)));
        }
    }

    public static class UnityBindingExtension
    {
        /// <summary>The object tagged so, or its component of the bound type, found when first resolved.</summary>
        public static BindingConditionFactory ToGameObjectWithTag(this BindingFactory factory, string tag)
        {
            if (!factory.container.HasExtension<UnityBindingContainerExtension>())
                throw new InvalidOperationException("Scene bindings need the UnityBindingContainerExtension.");
            var type = factory.type;
            return factory.container.AddBinding(type, () =>
            {
                var go = GameObject.FindWithTag(tag);
                return go == null || type == typeof(GameObject) ? (object)go : go.GetComponent(type);
            });
        }
    }

    public class InjectionContainer : IInjectionContainer
    {
        private readonly ReflectionCache cache;
        private readonly List<Binding> bindings = new List<Binding>();
        private readonly List<IContainerExtension> extensions = new List<IContainerExtension>();

        public InjectionContainer(ReflectionCache cache) { this.cache = cache ?? new ReflectionCache(); }

        public BindingFactory Bind<T>() { return new BindingFactory(this, typeof(T)); }

        internal BindingConditionFactory AddBinding(Type type, Func<object> value)
        {
            var binding = new Binding { type = type, value = value };
            bindings.Add(binding);
            return new BindingConditionFactory(binding);
        }

        public IInjectionContainer RegisterExtension<T>() where T : IContainerExtension, new()
        {
            var extension = new T();
            extensions.Add(extension);
            extension.OnRegister(this);
            return this;
        }

        public bool HasExtension<T>() where T : IContainerExtension { return extensions.OfType<T>().Any(); }

        /// <summary>Runs every binding setup of the namespace, highest priority first.</summary>
        public IInjectionContainer SetupBindings(string namespaceName)
        {
            var setups = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => t.Namespace == namespaceName && !t.IsAbstract && typeof(IBindingsSetup).IsAssignableFrom(t))
                .OrderByDescending(t => t.GetCustomAttribute<BindingPriority>()?.priority ?? 1)
                .ThenBy(t => t.FullName, StringComparer.Ordinal);
            foreach (var setup in setups)
                ((IBindingsSetup)Activator.CreateInstance(setup)).SetupBindings(this);
            return this;
        }

        public T Resolve<T>(object identifier = null) { return (T)Resolve(typeof(T), identifier); }

        public object Resolve(Type type, object identifier = null)
        {
            var binding = bindings.FirstOrDefault(b => b.type == type && Equals(b.identifier, identifier));
            return binding == null ? null : binding.value();
        }

        public void Inject(object target)
        {
            foreach (var member in cache.GetInjections(target.GetType()))
            {
                var value = Resolve(member.type, member.identifier);
                if (value != null) member.setter(target, value);
            }
        }

        internal object Create(Type type)
        {
            var constructor = cache.GetConstructor(type);
            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType, p.GetCustomAttribute<InjectAttribute>()?.identifier)).ToArray();
            var instance = constructor.Invoke(arguments);
            Inject(instance);
            return instance;
        }
    }

    /// <summary>Keeps the containers of the scene, set up when the root wakes, for the injection of its objects. It
    /// runs before the scene's other scripts, as Adic asks of a context root's execution order.</summary>
    [DefaultExecutionOrder(-1000)]
    public abstract class ContextRoot : MonoBehaviour
    {
        private static readonly List<IInjectionContainer> sceneContainers = new List<IInjectionContainer>();
        private readonly List<IInjectionContainer> ownContainers = new List<IInjectionContainer>();

        public static IEnumerable<IInjectionContainer> containers { get { return sceneContainers; } }

        public abstract void SetupContainers();

        public IInjectionContainer AddContainer(IInjectionContainer container)
        {
            ownContainers.Add(container);
            sceneContainers.Add(container);
            return container;
        }

        protected void Awake() { SetupContainers(); }

        protected void OnDestroy() { sceneContainers.RemoveAll(ownContainers.Contains); }
    }

    public static class InjectExtension
    {
        /// <summary>Injects the object from every container of the scene's context roots.</summary>
        public static void Inject(this object target)
        {
            foreach (var container in ContextRoot.containers.ToArray())
                container.Inject(target);
        }
    }
}

namespace Adic.Container
{
    public interface IInjectionContainer
    {
        BindingFactory Bind<T>();
        IInjectionContainer RegisterExtension<T>() where T : IContainerExtension, new();
        IInjectionContainer SetupBindings(string namespaceName);
        T Resolve<T>(object identifier = null);
        object Resolve(Type type, object identifier = null);
        void Inject(object target);
    }
}

namespace Adic.Cache
{
    public class ReflectionCache
    {
        internal sealed class Injection
        {
            public Type type;
            public object identifier;
            public Action<object, object> setter;
        }

        private readonly Dictionary<Type, Injection[]> injections = new Dictionary<Type, Injection[]>();
        private readonly Dictionary<Type, ConstructorInfo> constructors = new Dictionary<Type, ConstructorInfo>();

        /// <summary>The [Inject] fields and properties of the type and its bases.</summary>
        internal Injection[] GetInjections(Type type)
        {
            Injection[] found;
            if (injections.TryGetValue(type, out found)) return found;
            var list = new List<Injection>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null; t = t.BaseType)
            {
                foreach (var field in t.GetFields(flags))
                {
                    var inject = field.GetCustomAttribute<InjectAttribute>();
                    if (inject != null) list.Add(new Injection { type = field.FieldType, identifier = inject.identifier, setter = field.SetValue });
                }
                foreach (var property in t.GetProperties(flags))
                {
                    var inject = property.GetCustomAttribute<InjectAttribute>();
                    if (inject != null && property.CanWrite)
                        list.Add(new Injection { type = property.PropertyType, identifier = inject.identifier, setter = (o, v) => property.SetValue(o, v) });
                }
            }
            return injections[type] = list.ToArray();
        }

        /// <summary>The constructor with the most parameters.</summary>
        internal ConstructorInfo GetConstructor(Type type)
        {
            ConstructorInfo constructor;
            if (!constructors.TryGetValue(type, out constructor))
                constructors[type] = constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            return constructor;
        }
    }
}
