/*
 * Exception derived from SystemException. Its three constructors pass an optional message and an
 * optional inner exception straight to the base class, and it adds no members of its own.
 */
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;

namespace SSCore.Resources
{
  using System;

  [Serializable]
  public class MissingManifestResourceException : SystemException
  {
    public MissingManifestResourceException()
      : base()
    {
    }

    public MissingManifestResourceException(String message)
      : base(message)
    {
    }

    public MissingManifestResourceException(String message, Exception inner)
      : base(message, inner)
    {
    }
  }
}
