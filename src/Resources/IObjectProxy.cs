/*
 * Builds objects by type name and sets their named properties.
 */
namespace SSCore.Resources
{
	internal interface IObjectProxy
	{
		object CreateObject(string typeName, object[] ctorArgs);

		bool SetProperty(object obj, string propName, object value);
	}
}
