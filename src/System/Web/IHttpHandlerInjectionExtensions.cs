/*
 * Lets HTTP handlers resolve services and repositories by type through extension methods. Each
 * call creates a new ApplicationFactory, and with it a new DevelopmentKernel, then delegates to
 * CreateServiceFor or CreateRepositoryFor.
 */
using AbstractSaaSTemplate.Domain;
using AbstractSaaSTemplate.Kernel.Factories;
using System;

// Refrain from changing the namespace to the 'System.Web' one or referencing strategies to dependency injection will fail.
namespace System.Web
{
    public static class IHttpHandlerInjectionExtensions
    {
        #region Extension methods.

        public static TService GetServiceFor<TService>(this IHttpHandler handler) where TService : IService
        {
            // The handler is only checked for null and does not affect what is resolved.
            if (handler == null) { throw new ArgumentNullException("handler"); }

            ApplicationFactory factory = new ApplicationFactory();
            return factory.CreateServiceFor<TService>();
        }

        public static TRepository GetRepositoryFor<TRepository>(this IHttpHandler handler) where TRepository : IRepository
        {
            if (handler == null) { throw new ArgumentNullException("handler"); }

            ApplicationFactory factory = new ApplicationFactory();
            return factory.CreateRepositoryFor<TRepository>();
        }

        #endregion
    }
}
