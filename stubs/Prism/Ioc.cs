// Stand-in for Prism.Ioc (Prism.Core, Prism.Forms) and Prism.DryIoc.DryIocContainerExtension: a
// small container that builds a type through its constructor with the most arguments that are
// registered (or given), so a NavigationPage is made empty.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prism.Ioc;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        void RegisterInstance(Type type, object instance);
        void RegisterSingleton(Type from, Type to);
        void Register(Type from, Type to);
        void Register(Type from, Type to, string name);
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);
        object Resolve(Type type, string name);
        object Resolve(Type type, params (Type Type, object Instance)[] parameters);
    }

    public interface IContainerExtension : IContainerRegistry, IContainerProvider { }

    public static class IContainerRegistryExtensions
    {
        public static void RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null) where TView : Page
        {
            containerRegistry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);
        }

        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null) where TView : Page
        {
            ViewModelLocationProvider.Register(typeof(TView).ToString(), typeof(TViewModel));
            containerRegistry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);
        }
    }
}

namespace Prism.DryIoc
{
    public class DryIocContainerExtension : IContainerExtension
    {
        class Registration
        {
            public Type Type;
            public bool Singleton;
            public object Instance;
        }

        readonly Dictionary<(Type, string), Registration> _registrations = new Dictionary<(Type, string), Registration>();

        public void RegisterInstance(Type type, object instance) =>
            _registrations[(type, null)] = new Registration { Type = instance.GetType(), Singleton = true, Instance = instance };

        public void RegisterSingleton(Type from, Type to) =>
            _registrations[(from, null)] = new Registration { Type = to, Singleton = true };

        public void Register(Type from, Type to) => Register(from, to, null);

        public void Register(Type from, Type to, string name) =>
            _registrations[(from, name)] = new Registration { Type = to };

        public object Resolve(Type type) => Resolve(type, null, Array.Empty<(Type, object)>());

        public object Resolve(Type type, string name) => Resolve(type, name, Array.Empty<(Type, object)>());

        public object Resolve(Type type, params (Type Type, object Instance)[] parameters) => Resolve(type, null, parameters);

        object Resolve(Type type, string name, (Type Type, object Instance)[] parameters)
        {
            if (name == null)
                foreach (var parameter in parameters)
                    if (parameter.Type == type)
                        return parameter.Instance;

            if (_registrations.TryGetValue((type, name), out var registration))
            {
                if (registration.Instance != null)
                    return registration.Instance;
                var instance = Create(registration.Type, parameters);
                if (registration.Singleton)
                    registration.Instance = instance;
                return instance;
            }

            // A failed resolve throws KeyNotFoundException or InvalidOperationException here,
            // whereas DryIoc throws its ContainerException.
            if (name != null)
                throw new KeyNotFoundException($"Nothing is registered as '{name}' for {type}.");
            return Create(type, parameters);
        }

        object Create(Type type, (Type Type, object Instance)[] parameters)
        {
            var constructor = FindConstructor(type, parameters)
                ?? throw new InvalidOperationException($"Unable to resolve {type}: no constructor has resolvable arguments.");
            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType, null, parameters)).ToArray();
            return constructor.Invoke(arguments);
        }

        ConstructorInfo FindConstructor(Type type, (Type Type, object Instance)[] parameters)
        {
            if (!type.IsClass || type.IsAbstract || type == typeof(string))
                return null;
            return type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType, parameters)));
        }

        bool CanResolve(Type type, (Type Type, object Instance)[] parameters) =>
            parameters.Any(p => p.Type == type) || _registrations.ContainsKey((type, null));
    }
}
