/*
 * Exception type for the Lng namespace; its constructors are internal, so other assemblies catch
 * it rather than create it.
 */
using System;

namespace PelsaNex.Lng
{
  public class LngException : Exception
  {
    internal LngException()
    {
    }

    internal LngException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// The causing exception is kept as InnerException.
    /// </summary>
    internal LngException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
