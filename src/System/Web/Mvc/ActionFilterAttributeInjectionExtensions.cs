/*
 * Gives MVC filter attributes the same service and repository lookup that HTTP handlers get. The
 * extended type is FilterAttribute, so any action or authorization filter deriving from it can
 * call these methods, and each call builds a fresh ApplicationFactory and kernel.
 */
using AbstractSaaSTemplate.Domain;
using AbstractSaaSTemplate.Kernel.Factories;
using System;

// Refrain from changing the namespace to the 'System.Web' one or referencing strategies to dependency injection will fail.
namespace System.Web.Mvc
{
    public static class ActionFilterAttributeInjectionExtensions
    {
        #region Extension methods.

        public static TService GetServiceFor<TService>(this FilterAttribute filter) where TService : IService
        {
            // filter serves only to bind the extension and for this null check; resolution does
            // not depend on it.
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            // A new factory per call means kernel-scoped instances resolved here are not shared
            // with other factories.
            ApplicationFactory factory = new ApplicationFactory();
            return factory.CreateServiceFor<TService>();
        }

        public static TRepository GetRepositoryFor<TRepository>(this FilterAttribute filter) where TRepository : IRepository
        {
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            ApplicationFactory factory = new ApplicationFactory();
            return factory.CreateRepositoryFor<TRepository>();
        }

        #endregion
    }
}
