// Stand-in for MvvmCross 3's CrossCore (Cirrious.CrossCore): the Mvx IoC entry point, trace and converters (see README).
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using Cirrious.CrossCore.IoC;

namespace Cirrious.CrossCore
{
    /// <summary>The static IoC front; Setup may swap the provider for its own container.</summary>
    public static class Mvx
    {
        static IMvxIoCProvider provider = new MvxSimpleIoCContainer();

        public static IMvxIoCProvider Provider
        {
            get { return provider; }
            set { provider = value; }
        }

        public static T Resolve<T>() where T : class { return (T)provider.Resolve(typeof(T)); }
        public static object Resolve(Type type) { return provider.Resolve(type); }
        public static bool CanResolve<T>() where T : class { return provider.CanResolve(typeof(T)); }
        public static T GetSingleton<T>() where T : class { return (T)provider.Resolve(typeof(T)); }
        public static void RegisterSingleton<T>(T instance) where T : class { provider.RegisterSingleton(typeof(T), () => instance); }
        public static T IocConstruct<T>() where T : class { return (T)provider.IocConstruct(typeof(T)); }
        public static object IocConstruct(Type type) { return provider.IocConstruct(type); }

    }
}

namespace Cirrious.CrossCore.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve(Type type);
        object Resolve(Type type);
        void RegisterSingleton(Type type, Func<object> instance);
        void RegisterType(Type type, Func<object> constructor);
        object IocConstruct(Type type);
    }

    /// <summary>Singletons, lazy singletons, types, and construction with the greediest resolvable constructor.</summary>
    public class MvxSimpleIoCContainer : IMvxIoCProvider
    {
        readonly ConcurrentDictionary<Type, Func<object>> singletons = new ConcurrentDictionary<Type, Func<object>>();
        readonly ConcurrentDictionary<Type, Func<object>> types = new ConcurrentDictionary<Type, Func<object>>();

        public bool CanResolve(Type type)
        {
            return singletons.ContainsKey(type) || types.ContainsKey(type);
        }

        public object Resolve(Type type)
        {
            Func<object> f;
            if (singletons.TryGetValue(type, out f) || types.TryGetValue(type, out f))
                return f();
            if (!type.IsInterface && !type.IsAbstract)
                return IocConstruct(type);
            throw new MvxIoCResolveException("Failed to resolve type " + type.FullName);
        }

        public void RegisterSingleton(Type type, Func<object> instance)
        {
            types.TryRemove(type, out _);
            singletons[type] = instance;
        }

        public void RegisterType(Type type, Func<object> constructor)
        {
            singletons.TryRemove(type, out _);
            types[type] = constructor;
        }

        public object IocConstruct(Type type)
        {
            return MvxConstruction.Construct(type, this);
        }
    }

    public static class MvxConstruction
    {
        /// <summary>Picks the constructor with the most parameters that the provider can fill.</summary>
        public static object Construct(Type type, IMvxIoCProvider provider)
        {
            foreach (var ctor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var ps = ctor.GetParameters();
                if (ps.All(p => provider.CanResolve(p.ParameterType) || p.HasDefaultValue))
                    return ctor.Invoke(ps.Select(p => provider.CanResolve(p.ParameterType) ? provider.Resolve(p.ParameterType) : p.DefaultValue).ToArray());
            }
            throw new MvxIoCResolveException("Failed to construct " + type.FullName);
        }
    }

    public class MvxIoCResolveException : Exception
    {
        public MvxIoCResolveException(string message) : base(message) { }
    }

    /// <summary>
    /// Empty here; the real injector fills the interface-typed public properties of a constructed
    /// object from the container.
    /// </summary>
    public class MvxPropertyInjector
    {
    }
}

namespace Cirrious.CrossCore.Platform
{
    public enum MvxTraceLevel
    {
        Diagnostic,
        Warning,
        Error
    }

    public interface IMvxTrace
    {
        void Trace(MvxTraceLevel level, string tag, Func<string> message);
        void Trace(MvxTraceLevel level, string tag, string message);
        void Trace(MvxTraceLevel level, string tag, string message, params object[] args);
    }
}

namespace Cirrious.CrossCore.Core
{
    public class MvxValueEventArgs<T> : EventArgs
    {
        public MvxValueEventArgs(T value) { Value = value; }
        public T Value { get; private set; }
    }

    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action);
    }
}

namespace Cirrious.CrossCore.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}

namespace Cirrious.CrossCore.Plugins
{
    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    /// <summary>Loads its plugin when the setup runs the bootstrap actions.</summary>
    public class MvxPluginBootstrapAction<TPluginLoader> where TPluginLoader : IMvxPluginLoader, new()
    {
        /// <summary>
        /// Calls EnsureLoaded directly, on the loader's static Instance when it has one and
        /// otherwise on a new loader. The real action asks the registered plugin manager to load
        /// the plugin.
        /// </summary>
        public virtual void Run()
        {
            var instanceProperty = typeof(TPluginLoader).GetProperty("Instance");
            ((IMvxPluginLoader)(instanceProperty != null ? instanceProperty.GetValue(null) : new TPluginLoader())).EnsureLoaded();
        }
    }
}
