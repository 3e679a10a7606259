/*
 * Resolves MVC controllers, services, repositories and tasks from a Ninject kernel. Each factory
 * builds its own DevelopmentKernel in the constructor, so every new ApplicationFactory also builds
 * a new kernel and new modules. MVC calls CreateController with a controller name, the base class
 * maps the name to a type and the kernel constructs it; the generic Create…For methods resolve by
 * type parameter instead. A null controller from either path becomes an ArgumentNullException.
 */
using AbstractSaaSTemplate.Application.Mvc;
using AbstractSaaSTemplate.Domain;
using AbstractSaaSTemplate.Kernel.Compilations;
using AbstractSaaSTemplate.Kernel.Exceptions;
using Ninject;
using System;
using System.Web.Mvc;
using System.Web.Routing;

namespace AbstractSaaSTemplate.Kernel.Factories
{
    public sealed class ApplicationFactory : DefaultControllerFactory
    {
        #region Instances.

        private IKernelCompilation _KernelCompilation;

        #endregion

        #region Constructors.

        public ApplicationFactory()
        {
            Kernel = new DevelopmentKernel();
        }

        #endregion

        #region Properties.

        public IKernelCompilation Kernel
        {
            get { return _KernelCompilation; }
            private set { _KernelCompilation = value; }
        }

        #endregion

        #region Overriden behavior.

        public override IController CreateController(RequestContext requestContext, string controllerName)
	    {
            if (Kernel == null) { return null; }
            
            // DefaultControllerFactory.GetControllerType yields null when no controller type
            // matches the name, and null is then returned instead of an exception.
            Type controllerType = GetControllerType(requestContext, controllerName);
            
            if (controllerType == null)
            {
                return null;
            }

            // The as cast gives null when the resolved object does not implement IController, and
            // TreatAndRetrieveController then throws.
            IController controller = Kernel.Instance.Get(controllerType) as IController;

            return TreatAndRetrieveController(controller);
	    }

        #endregion

        #region Exposed functionality.

        public TController CreateControllerFor<TController>() where TController : ApplicationController
        {
            TController controller = Kernel.Instance.Get<TController>();
            
            // The cast back to TController holds because the value returned is the same object
            // passed in.
            return (TController) TreatAndRetrieveController(controller);
        }

        public TService CreateServiceFor<TService>() where TService : IService
        {
            Type serviceType = typeof(TService);

            // Throws a named error when the compilation holds no kernel, before any resolution is
            // attempted.
            if (Kernel.Instance == null)
            {
                throw new NoKernelInstanceAvailableException();
            }

            // Resolution goes through the kernel's IServiceProvider.GetService, and the result is
            // cast to TService.
            return (TService) Kernel.Instance.GetService(serviceType);
        }

        public TRepository CreateRepositoryFor<TRepository>() where TRepository : IRepository
        {
            Type repositoryType = typeof(TRepository);

            if (Kernel.Instance == null)
            {
                throw new NoKernelInstanceAvailableException();
            }

            return (TRepository) Kernel.Instance.GetService(repositoryType);
        }

        /// <summary>
        /// When there is no kernel this returns null instead of throwing; the null is allowed
        /// because TaskBase is a class.
        /// </summary>
        public TTask CreateTaskFor<TTask>() where TTask : TaskBase
        {
            if (Kernel.Instance == null)
            {
                return null;
            }

            Type taskType = typeof(TTask);

            return (TTask) Kernel.Instance.GetService(taskType);
        }

        #endregion

        #region Utilities.

        /// <summary>
        /// Shared by both controller paths, so a null controller always surfaces as an
        /// ArgumentNullException for "controller".
        /// </summary>
        private static IController TreatAndRetrieveController(IController controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }

            return controller;
        }

        #endregion
    }
}
