// Replacement for the parts of OpenNETCF that the terminal uses (the library is not served here):
// the service registry of OpenNETCF.IoC, the BackgroundWorker of OpenNETCF.ComponentModel and the
// ForEach extension of OpenNETCF.Extensions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace OpenNETCF.IoC
{
    [AttributeUsage(AttributeTargets.Constructor)]
    public class InjectionConstructorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class ServiceDependencyAttribute : Attribute
    {
    }

    public class ServiceCollection
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public T Get<T>()
        {
            object service;
            this.services.TryGetValue(typeof(T), out service);
            return (T)service;
        }

        public T Add<T>(T service)
        {
            this.services[typeof(T)] = service;
            return service;
        }

        /// <summary>
        /// Creates the service through its [InjectionConstructor], each [ServiceDependency]
        /// parameter taken from the registered services, and registers it.
        /// </summary>
        public T AddNew<T>()
        {
            ConstructorInfo constructor = typeof(T).GetConstructors()
                .First(c => c.IsDefined(typeof(InjectionConstructorAttribute), false));
            object[] arguments = constructor.GetParameters()
                .Select(p => this.services[p.ParameterType])
                .ToArray();
            return this.Add((T)constructor.Invoke(arguments));
        }
    }

    public static class RootWorkItem
    {
        private static readonly ServiceCollection services = new ServiceCollection();

        public static ServiceCollection Services
        {
            get { return services; }
        }
    }
}

namespace OpenNETCF.ComponentModel
{
    public class BackgroundWorker : System.ComponentModel.BackgroundWorker
    {
        public BackgroundWorker()
        {
            this.WorkerReportsProgress = true;
            this.WorkerSupportsCancellation = true;
        }
    }
}

namespace OpenNETCF.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
