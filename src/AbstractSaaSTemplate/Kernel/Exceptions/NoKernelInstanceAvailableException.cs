using System;

namespace AbstractSaaSTemplate.Kernel.Exceptions
{
    /// <summary>
    /// Raised when a type is requested from the factory before any kernel instance exists.
    /// </summary>
    [Serializable]
    public class NoKernelInstanceAvailableException : Domain.Exceptions.ApplicationException
    {
        public NoKernelInstanceAvailableException()
            : base("No kernel instance is available to create the requested type.")
        {
        }
    }
}
