/*
 * Adapts an Autofac container to the MvvmCross IoC interface and to IIoCProvider. The container is
 * never rebuilt. Each later registration wraps the current scope in a child lifetime scope holding
 * just that registration, and every resolve goes to the innermost scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Cirrious.CrossCore.IoC;
using Talsalor.Startup;

namespace Talsalor.Droid.Startup
{
	/// <summary>
	/// MvvmCross IoC over the Autofac container. Registrations made after the build go into a
	/// nested scope, so they resolve too and override earlier ones.
	/// </summary>
	public class AutofacMvxIocProvider : IMvxIoCProvider, IIoCProvider
	{
		ILifetimeScope scope;

		public AutofacMvxIocProvider(IContainer container)
		{
			scope = container;
		}

		public bool CanResolve(Type type)
		{
			return type == typeof(IIoCProvider) || scope.IsRegistered(type);
		}

		public object Resolve(Type type)
		{
			if (type == typeof(IIoCProvider))
				return this;
			// A concrete type that is not registered is built by MvvmCross constructor injection,
			// which resolves its parameters back through this provider.
			if (!scope.IsRegistered(type) && !type.IsInterface && !type.IsAbstract)
				return IocConstruct(type);
			return scope.Resolve(type);
		}

		public void RegisterSingleton(Type type, Func<object> instance)
		{
			// The factory runs at most once within the new scope. ExternallyOwned keeps Autofac
			// from disposing the instance when a scope is disposed.
			scope = scope.BeginLifetimeScope(b => b.Register(c => instance()).As(type).SingleInstance().ExternallyOwned());
		}

		public void RegisterType(Type type, Func<object> constructor)
		{
			scope = scope.BeginLifetimeScope(b => b.Register(c => constructor()).As(type).ExternallyOwned());
		}

		public object IocConstruct(Type type)
		{
			return MvxConstruction.Construct(type, this);
		}

		public T Resolve<T>(string named = null)
		{
			// Named lookups go straight to Autofac and skip the IIoCProvider and construction
			// fallbacks in Resolve.
			return named == null ? (T)Resolve(typeof(T)) : scope.ResolveNamed<T>(named);
		}

		public IEnumerable<T> ResolveAll<T>()
		{
			return scope.Resolve<IEnumerable<T>>();
		}

		public IEnumerable<Type> ResolveImplementors<T>()
		{
			// Scans every loaded assembly rather than the container, so types never registered are
			// also returned.
			return AppDomainWrapper.Instance.GetAssemblies()
				.SelectMany(a => a.DeclaredTypes)
				.Where(t => !t.IsAbstract && typeof(T).IsAssignableFrom(t))
				.Select(t => t.AsType());
		}
	}
}
