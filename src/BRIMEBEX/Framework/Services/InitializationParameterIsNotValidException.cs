using System;
using System.Globalization;

namespace BRIMEBEX.Framework.Services
{
  /// <summary>
  /// Raised when a service is initialized with a parameter value it cannot accept.
  /// </summary>
  [Serializable]
  public class InitializationParameterIsNotValidException : Exception
  {
    public InitializationParameterIsNotValidException(String parameterValue, String parameterName)
      : base(String.Format(CultureInfo.InvariantCulture,
          "The value '{0}' is not valid for the initialization parameter '{1}'.", parameterValue, parameterName))
    {
    }
  }
}
