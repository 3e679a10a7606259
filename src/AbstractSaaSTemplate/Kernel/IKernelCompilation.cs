/*
 * Exposes the Ninject kernel that a kernel compilation builds.
 */
using Ninject;

namespace AbstractSaaSTemplate.Kernel
{
    public interface IKernelCompilation
    {
        IKernel Instance { get; }
    }
}
