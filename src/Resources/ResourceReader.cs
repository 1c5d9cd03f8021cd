namespace SSCore.Resources
{
	using System;
	using System.Collections;
	using Crestron.SimplSharp.CrestronIO;
	using SSCore.Runtime.Serialization.Formatters.Binary;

	/// <summary>
	/// Reads the .resources layout that System.Resources.ResourceWriter writes. The whole file is
	/// held in one buffer, and each value is read from it only when asked for.
	/// </summary>
	public sealed class ResourceReader : IResourceReader
	{
		private const int k_MagicNumber = unchecked((int)0xBEEFCACE);
		/// <summary>
		/// Only this version starts each value with its ResourceTypeCode.
		/// </summary>
		private const int k_Version = 2;

		private FastBinaryReader m_store;
		/// <summary>
		/// Sorted, so a name is found by a binary search over them.
		/// </summary>
		private int[] m_nameHashes;
		private int[] m_namePositions;
		private int m_nNameSectionOffset;
		private int m_nDataSectionOffset;

		public ResourceReader(Stream stream)
		{
			m_store = new FastBinaryReader(stream);
			ReadHeaders();
		}

		public ResourceReader(string zFileName)
			: this(new FileStream(zFileName, FileMode.Open, FileAccess.Read))
		{
		}

		internal int Count
		{
			get { return m_namePositions.Length; }
		}

		private void ReadHeaders()
		{
			if (m_store.ReadInt32() != k_MagicNumber)
				throw new BadImageFormatException(MRes.GetString(MRes.BadImageFormat_ResourcesHeaderCorrupted));
			m_store.ReadInt32();
			// The reader and set type names stand in the bytes that the resource manager header
			// skips; whatever they name, this reader reads the file.
			int nSkip = m_store.ReadInt32();
			if (nSkip < 0)
				throw new BadImageFormatException(MRes.GetString(MRes.BadImageFormat_ResourcesHeaderCorrupted));
			m_store.SeekCurrent(nSkip);

			if (m_store.ReadInt32() != k_Version)
				throw new BadImageFormatException(MRes.GetString(MRes.BadImageFormat_ResourcesHeaderCorrupted));
			int nResources = m_store.ReadInt32();
			int nTypes = m_store.ReadInt32();
			if (nResources < 0 || nTypes < 0)
				throw new BadImageFormatException(MRes.GetString(MRes.BadImageFormat_ResourcesHeaderCorrupted));
			// A user type's records name their own class, so the type names are only passed over.
			for (int i = 0; i < nTypes; i++)
				m_store.ReadString();
			// The writer pads to a multiple of eight bytes.
			int nAlign = (int)(m_store.GetPosition() & 7);
			if (nAlign != 0)
				m_store.SeekCurrent(8 - nAlign);

			m_nameHashes = new int[nResources];
			for (int i = 0; i < nResources; i++)
				m_nameHashes[i] = m_store.ReadInt32();
			m_namePositions = new int[nResources];
			for (int i = 0; i < nResources; i++)
				m_namePositions[i] = m_store.ReadInt32();
			m_nDataSectionOffset = m_store.ReadInt32();
			m_nNameSectionOffset = (int)m_store.GetPosition();
			if (m_nDataSectionOffset < m_nNameSectionOffset || m_nDataSectionOffset > m_store.GetBuffer().Length)
				throw new BadImageFormatException(MRes.GetString(MRes.BadImageFormat_ResourcesHeaderCorrupted));
		}

		/// <summary>
		/// Leaves the store at the first byte of the name at nIndex, and gives its byte count.
		/// </summary>
		private int SeekToName(int nIndex)
		{
			int nPosition = m_namePositions[nIndex];
			int nSectionSize = m_nDataSectionOffset - m_nNameSectionOffset;
			if (nPosition < 0 || nPosition >= nSectionSize)
				throw new BadImageFormatException(MRes.GetString(MRes.BadImageFormat_ResourcesNameOutOfSection, nPosition, nSectionSize));
			m_store.SeekBegin(m_nNameSectionOffset + nPosition);
			int nByteLen = m_store.Read7BitEncodedInt();
			if (nByteLen < 0 || m_store.GetPosition() + nByteLen > m_nDataSectionOffset)
				throw new BadImageFormatException(MRes.GetString(MRes.BadImageFormat_ResourceNameCorrupted));
			return nByteLen;
		}

		/// <summary>
		/// Reads the data offset that follows a name, and gives the value's place in the buffer.
		/// </summary>
		private int ReadDataPosition()
		{
			int nOffset = m_store.ReadInt32();
			int nSectionSize = m_store.GetBuffer().Length - m_nDataSectionOffset;
			if (nOffset < 0 || nOffset >= nSectionSize)
				throw new BadImageFormatException(MRes.GetString(MRes.BadImageFormat_ResourcesNameOutOfSection, nOffset, nSectionSize));
			return m_nDataSectionOffset + nOffset;
		}

		internal string ReadNameAt(int nIndex, out int nDataPosition)
		{
			int nByteLen = SeekToName(nIndex);
			// Names are stored as UTF-16, unlike string values.
			string zName = System.Text.Encoding.Unicode.GetString(m_store.GetBuffer(), (int)m_store.GetPosition(), nByteLen);
			m_store.SeekCurrent(nByteLen);
			nDataPosition = ReadDataPosition();
			return zName;
		}

		/// <summary>
		/// Gives the place of the named value in the buffer, or -1 where there is no such name.
		/// </summary>
		internal unsafe int FindPosForResource(string zName)
		{
			int nHash = FastResourceComparer.HashFunction(zName);
			int nIndex = Array.BinarySearch(m_nameHashes, nHash);
			if (nIndex < 0)
				return -1;
			// Names that share a hash stand side by side; start from the first of them.
			while (nIndex > 0 && m_nameHashes[nIndex - 1] == nHash)
				nIndex--;
			for (; nIndex < m_nameHashes.Length && m_nameHashes[nIndex] == nHash; nIndex++)
			{
				int nByteLen = SeekToName(nIndex);
				int nCompare;
				fixed (byte* pBuffer = m_store.GetBuffer())
				{
					nCompare = FastResourceComparer.CompareOrdinal(pBuffer + m_store.GetPosition(), nByteLen, zName);
				}
				if (nCompare == 0)
				{
					m_store.SeekCurrent(nByteLen);
					return ReadDataPosition();
				}
			}
			return -1;
		}

		internal object LoadObject(int nPosition, out ResourceTypeCode typeCode)
		{
			m_store.SeekBegin(nPosition);
			typeCode = (ResourceTypeCode)m_store.Read7BitEncodedInt();
			switch (typeCode)
			{
				case ResourceTypeCode.Null:
					return null;
				case ResourceTypeCode.String:
					return m_store.ReadString();
				case ResourceTypeCode.Boolean:
					return m_store.ReadBoolean();
				case ResourceTypeCode.Char:
					return (char)m_store.ReadUInt16();
				case ResourceTypeCode.Byte:
					return m_store.ReadByte();
				case ResourceTypeCode.SByte:
					return m_store.ReadSByte();
				case ResourceTypeCode.Int16:
					return m_store.ReadInt16();
				case ResourceTypeCode.UInt16:
					return m_store.ReadUInt16();
				case ResourceTypeCode.Int32:
					return m_store.ReadInt32();
				case ResourceTypeCode.UInt32:
					return m_store.ReadUInt32();
				case ResourceTypeCode.Int64:
					return m_store.ReadInt64();
				case ResourceTypeCode.UInt64:
					return m_store.ReadUInt64();
				case ResourceTypeCode.Single:
					return m_store.ReadSingle();
				case ResourceTypeCode.Double:
					return m_store.ReadDouble();
				case ResourceTypeCode.Decimal:
					return m_store.ReadDecimal();
				case ResourceTypeCode.DateTime:
					return DateTime.FromBinary(m_store.ReadInt64());
				case ResourceTypeCode.TimeSpan:
					return new TimeSpan(m_store.ReadInt64());
				case ResourceTypeCode.ByteArray:
					return m_store.ReadBytes(m_store.ReadInt32());
				case ResourceTypeCode.Stream:
					return m_store.CreateMemoryStream(m_store.ReadInt32());
			}
			if (typeCode < ResourceTypeCode.StartOfUserTypes)
				throw new BadImageFormatException(MRes.GetString(MRes.Arg_UnknownTypeCode, typeof(ResourceTypeCode).Name, (int)typeCode));
			// A user type's value is held as the records of the binary serialization format.
			return new BinaryFormatter(new DefaultObjectProxy()).Deserialize(m_store);
		}

		internal string LoadString(int nPosition)
		{
			m_store.SeekBegin(nPosition);
			ResourceTypeCode typeCode = (ResourceTypeCode)m_store.Read7BitEncodedInt();
			if (typeCode == ResourceTypeCode.Null)
				return null;
			if (typeCode != ResourceTypeCode.String)
				throw new InvalidOperationException(MRes.GetString(MRes.InvalidOperation_ResourceNotString_Type, typeCode));
			return m_store.ReadString();
		}

		public void Close()
		{
			m_store.Close();
		}

		public void Dispose()
		{
			Close();
		}

		public IDictionaryEnumerator GetEnumerator()
		{
			return new ResourceEnumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Gives the names in the order of their hashes, each with its value read on the move.
		/// </summary>
		private sealed class ResourceEnumerator : IDictionaryEnumerator
		{
			private readonly ResourceReader m_reader;
			private int m_nIndex = -1;
			private object m_key;
			private object m_value;

			internal ResourceEnumerator(ResourceReader reader)
			{
				m_reader = reader;
			}

			public bool MoveNext()
			{
				if (m_nIndex + 1 >= m_reader.Count)
					return false;
				m_nIndex++;
				int nDataPosition;
				ResourceTypeCode typeCode;
				m_key = m_reader.ReadNameAt(m_nIndex, out nDataPosition);
				m_value = m_reader.LoadObject(nDataPosition, out typeCode);
				return true;
			}

			public void Reset()
			{
				m_nIndex = -1;
			}

			public object Key
			{
				get { return m_key; }
			}

			public object Value
			{
				get { return m_value; }
			}

			public DictionaryEntry Entry
			{
				get { return new DictionaryEntry(m_key, m_value); }
			}

			public object Current
			{
				get { return Entry; }
			}
		}
	}
}
