/*
 * Assembly-level attribute, allowed once per assembly, that stores a single culture name. The
 * constructor rejects null, and CultureName returns the stored string unchanged.
 */
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;

namespace SSCore.Resources
{
  using System;

  // Specifies the main assembly resources.
  [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=false)]
  public sealed class NeutralResourcesLanguageAttribute : Attribute
  {
    String _culture;

    public NeutralResourcesLanguageAttribute(String cultureName)
    {
      if (cultureName == null)
        throw new ArgumentNullException("cultureName");
      _culture = cultureName;
    }

    public String CultureName {
      get { return _culture; }
    }
  }
}
