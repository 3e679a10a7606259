using System;

namespace BRIMEBEX.Framework.Services
{
  /// <summary>
  /// Raised when a service that is initialized once per process is initialized again.
  /// </summary>
  [Serializable]
  public class ServiceAlreadyInitializedException : Exception
  {
    public ServiceAlreadyInitializedException()
      : base("The service has already been initialized.")
    {
    }
  }
}
