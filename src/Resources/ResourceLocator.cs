/*
 * CanCache returns true for every resource type code and ignores its argument.
 */
using Crestron.SimplSharp;

namespace SSCore.Resources
{
  internal struct ResourceLocator
  {
    internal static bool CanCache(ResourceTypeCode value)
    {
      return true;
    }
  }
}
