#region using System, ...
using System;
#endregion

namespace Ixvoto.Utilities.DependencyContainer
{
    public static class ServiceProvider
    {
        /// <summary>
        /// Collection of modules
        /// </summary>
        public static IServiceProvider Instance { get; set; }

        /// <summary>
        /// Return a service for the service type given in parameter. It's a generic version of 'GetService'
        /// </summary>
        /// <typeparam name="T">a class</typeparam>
        public static T GetService<T>(this IServiceProvider provider) where T : class
        {
            return (T)provider.GetService(typeof(T));
        }

        public static T GetInstance<T, TU>(this IServiceProvider provider, TU parameter) where T : class, ISetContext<T, TU>
        {
            var service = (T)provider.GetService(typeof(T));

            var initializable = service as ISetContext<T, TU>;

            if (initializable == null)
                return service;

            initializable.With(parameter);
            return service;
        }

        /// <summary>
        /// The service of type T from <see cref="Instance"/>.
        /// </summary>
        public static T GetService<T>() where T : class
        {
            return Instance.GetService<T>();
        }
    }
}
