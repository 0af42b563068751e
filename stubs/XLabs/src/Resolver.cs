// Stands in for XLabs.Ioc (package XLabs.IoC): the global Resolver, IResolver and SimpleContainer,
// with only the members MibeTec and its Android head call.
using System;
using System.Collections.Generic;

namespace XLabs.Ioc
{
	/// <summary>
	/// Resolves a registered type.
	/// </summary>
	public interface IResolver
	{
		/// <summary>
		/// Returns the registered instance of T, or null when T is not registered.
		/// </summary>
		T Resolve<T>() where T : class;
	}

	/// <summary>
	/// The app's one global resolver. It can be set once.
	/// </summary>
	public static class Resolver
	{
		static readonly object sync = new object();
		static IResolver instance;

		public static bool IsSet
		{
			get { lock (sync) return instance != null; }
		}

		public static void SetResolver(IResolver resolver)
		{
			if (resolver == null)
				throw new ArgumentNullException(nameof(resolver));
			lock (sync)
			{
				if (instance != null)
					throw new InvalidOperationException("The resolver is already set.");
				instance = resolver;
			}
		}

		/// <summary>
		/// Returns the registered instance of T, or null when T is not registered.
		/// </summary>
		public static T Resolve<T>() where T : class
		{
			IResolver resolver;
			lock (sync)
				resolver = instance;
			if (resolver == null)
				throw new InvalidOperationException("The resolver is not set; call Resolver.SetResolver first.");
			return resolver.Resolve<T>();
		}
	}

	/// <summary>
	/// A container of instances and factories keyed by type. A factory runs on every Resolve.
	/// </summary>
	public class SimpleContainer
	{
		readonly object sync = new object();
		readonly Dictionary<Type, Func<IResolver, object>> registrations = new Dictionary<Type, Func<IResolver, object>>();
		readonly ContainerResolver resolver;

		public SimpleContainer()
		{
			resolver = new ContainerResolver(this);
		}

		public void Register<T>(T instance) where T : class
		{
			lock (sync)
				registrations[typeof(T)] = r => instance;
		}

		public void Register<T>(Func<IResolver, T> factory) where T : class
		{
			if (factory == null)
				throw new ArgumentNullException(nameof(factory));
			lock (sync)
				registrations[typeof(T)] = r => factory(r);
		}

		public IResolver GetResolver()
		{
			return resolver;
		}

		T Resolve<T>() where T : class
		{
			Func<IResolver, object> create;
			lock (sync)
			{
				if (!registrations.TryGetValue(typeof(T), out create))
					return null;
			}
			return (T)create(resolver);
		}

		class ContainerResolver : IResolver
		{
			readonly SimpleContainer container;

			public ContainerResolver(SimpleContainer container)
			{
				this.container = container;
			}

			public T Resolve<T>() where T : class
			{
				return container.Resolve<T>();
			}
		}
	}
}
