/*
 * Resource reader that is enumerated as key/value pairs, and can be closed and disposed.
 */
using System;
using System.Collections;

namespace SSCore.Resources
{
	public interface IResourceReader : IEnumerable, IDisposable
	{
		void Close();

		new IDictionaryEnumerator GetEnumerator();
	}
}
