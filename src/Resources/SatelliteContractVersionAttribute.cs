/*
 * Assembly-level attribute, allowed once per assembly, that holds a version string. A null version
 * throws ArgumentNullException, and any other string, even an empty one, is stored as given and
 * returned by Version.
 */
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;

namespace SSCore.Resources
{
  using System;

  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
  public sealed class SatelliteContractVersionAttribute : Attribute
  {
    private readonly String _version;

    public SatelliteContractVersionAttribute(String version)
    {
      if (version == null)
        throw new ArgumentNullException("version");
      _version = version;
    }

    public String Version {
      get { return _version; }
    }
  }
}
