namespace SSCore.Resources
{
	using System;
	using System.Collections;
	using Crestron.SimplSharp.CrestronIO;

	/// <summary>
	/// A resource set over a ResourceReader, which reads each value on its first lookup. Any other
	/// IResourceReader is read whole when the set is made.
	/// </summary>
	internal sealed class RuntimeResourceSet : System.Resources.ResourceSet, IEnumerable
	{
		/// <summary>
		/// Names to ResourceTable.ResourceEntry, hashed as the file hashes them; null once the set
		/// is closed.
		/// </summary>
		private Hashtable m_resCache = FastResourceComparer.NewTable();
		/// <summary>
		/// Built from all names on the first lookup that ignores case.
		/// </summary>
		private Hashtable m_caseInsensitiveTable;
		private IResourceReader m_reader;
		/// <summary>
		/// Set only where the reader is a ResourceReader, which is asked for each value.
		/// </summary>
		private ResourceReader m_defaultReader;

		internal RuntimeResourceSet(Stream stream)
			: this(new ResourceReader(stream))
		{
		}

		internal RuntimeResourceSet(string zFileName)
			: this(new ResourceReader(zFileName))
		{
		}

		internal RuntimeResourceSet(IResourceReader reader)
		{
			m_reader = reader;
			m_defaultReader = reader as ResourceReader;
			if (m_defaultReader != null)
				return;
			IDictionaryEnumerator entries = reader.GetEnumerator();
			while (entries.MoveNext())
				m_resCache[entries.Key] = new ResourceTable.ResourceEntry(-1, entries.Value);
		}

		public override string GetString(string name)
		{
			return (string)GetObject(name, false, true);
		}

		public override string GetString(string name, bool ignoreCase)
		{
			return (string)GetObject(name, ignoreCase, true);
		}

		public override object GetObject(string name)
		{
			return GetObject(name, false, false);
		}

		public override object GetObject(string name, bool ignoreCase)
		{
			return GetObject(name, ignoreCase, false);
		}

		private object GetObject(string zName, bool bIgnoreCase, bool bIsString)
		{
			if (zName == null)
				throw new ArgumentNullException("name");
			if (m_resCache == null)
				throw new ObjectDisposedException(null, MRes.GetString(MRes.ObjectDisposed_ResourceSet));

			ResourceTable.ResourceEntry entry = (ResourceTable.ResourceEntry)m_resCache[zName];
			if (entry == null && m_defaultReader != null)
			{
				int nPosition = m_defaultReader.FindPosForResource(zName);
				if (nPosition >= 0)
				{
					entry = new ResourceTable.ResourceEntry(nPosition);
					m_resCache[zName] = entry;
				}
			}
			if (entry == null && bIgnoreCase)
			{
				if (m_caseInsensitiveTable == null)
					m_caseInsensitiveTable = BuildCaseInsensitiveTable();
				entry = (ResourceTable.ResourceEntry)m_caseInsensitiveTable[zName];
			}
			if (entry == null)
				return null;

			object value = entry.ResourceValue;
			if (!entry.HasReadValue() && m_defaultReader != null)
			{
				ResourceTypeCode typeCode = ResourceTypeCode.String;
				if (bIsString)
					value = m_defaultReader.LoadString(entry.Offset);
				else
					value = m_defaultReader.LoadObject(entry.Offset, out typeCode);
				if (ResourceLocator.CanCache(typeCode))
					entry.ResourceValue = value;
			}
			if (bIsString && value != null && !(value is string))
				throw new InvalidOperationException(MRes.GetString(MRes.InvalidOperation_ResourceNotString_Name, zName));
			return value;
		}

		/// <summary>
		/// Shares its entries with m_resCache, so a value read through either is kept for both.
		/// </summary>
		private Hashtable BuildCaseInsensitiveTable()
		{
			if (m_defaultReader != null)
			{
				for (int i = 0; i < m_defaultReader.Count; i++)
				{
					int nPosition;
					string zName = m_defaultReader.ReadNameAt(i, out nPosition);
					if (!m_resCache.ContainsKey(zName))
						m_resCache[zName] = new ResourceTable.ResourceEntry(nPosition);
				}
			}
			Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
			foreach (DictionaryEntry cached in m_resCache)
				table[cached.Key] = cached.Value;
			return table;
		}

		public override IDictionaryEnumerator GetEnumerator()
		{
			if (m_resCache == null)
				throw new ObjectDisposedException(null, MRes.GetString(MRes.ObjectDisposed_ResourceSet));
			if (m_defaultReader != null)
				return m_defaultReader.GetEnumerator();
			Hashtable values = new Hashtable();
			foreach (DictionaryEntry cached in m_resCache)
				values[cached.Key] = ((ResourceTable.ResourceEntry)cached.Value).ResourceValue;
			return values.GetEnumerator();
		}

		/// <summary>
		/// The base class enumerates a table of its own, which this set leaves empty.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_reader != null)
				m_reader.Close();
			m_reader = null;
			m_defaultReader = null;
			m_resCache = null;
			m_caseInsensitiveTable = null;
			base.Dispose(disposing);
		}
	}
}
