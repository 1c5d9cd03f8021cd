namespace SSCore.Resources
{
	using System;
	using System.Reflection;

	/// <summary>
	/// The library's own IObjectProxy: finds types by name and sets public properties through
	/// reflection.
	/// </summary>
	internal sealed class DefaultObjectProxy : IObjectProxy
	{
		/// <summary>
		/// Gives null where no type has the name, as SetProperty gives false where no property has.
		/// </summary>
		public object CreateObject(string typeName, object[] ctorArgs)
		{
			Type type = Type.GetType(typeName);
			if (type == null)
				return null;
			return Activator.CreateInstance(type, ctorArgs);
		}

		public bool SetProperty(object obj, string propName, object value)
		{
			PropertyInfo property = obj.GetType().GetProperty(propName);
			if (property == null || !property.CanWrite)
				return false;
			property.SetValue(obj, value, null);
			return true;
		}
	}
}
