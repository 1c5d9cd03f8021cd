/*
 * Builds .resources bytes with the framework's ResourceWriter and opens them through a CrestronIO
 * MemoryStream. The tests check the factory's sets and the reader: exact and case-ignoring lookup,
 * sets made from a stream, a file name or a reader, enumeration, every type code LoadObject
 * handles, corrupt headers and offsets, string and type mismatches, and disposal.
 */
namespace SSCore.Tests
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Resources;
	using SSCore.Resources;
	using Xunit;
	using CrestronMemoryStream = Crestron.SimplSharp.CrestronIO.MemoryStream;
	using ResourceReader = SSCore.Resources.ResourceReader;
	using IResourceReader = SSCore.Resources.IResourceReader;

	public class ResourceSetTests
	{
		private readonly DefaultResourceSetFactory m_factory = new DefaultResourceSetFactory();

		/// <summary>
		/// Writes the names and values, given in pairs, with the framework's own ResourceWriter.
		/// </summary>
		internal static byte[] Write(params object[] namesAndValues)
		{
			MemoryStream output = new MemoryStream();
			ResourceWriter writer = new ResourceWriter(output);
			for (int i = 0; i < namesAndValues.Length; i += 2)
				writer.AddResource((string)namesAndValues[i], namesAndValues[i + 1]);
			writer.Generate();
			return output.ToArray();
		}

		/// <summary>
		/// Passes publiclyVisible as true; the inner System.IO.MemoryStream hands out its array
		/// from GetBuffer only when that flag is set.
		/// </summary>
		internal static CrestronMemoryStream Open(byte[] data)
		{
			return new CrestronMemoryStream(data, 0, data.Length, false, true);
		}

		/// <summary>
		/// A reader that is not a ResourceReader, so RuntimeResourceSet copies all its entries when
		/// the set is made. Closed records that disposing the set closed the reader.
		/// </summary>
		private sealed class TableReader : IResourceReader
		{
			internal readonly Hashtable Table = new Hashtable();
			internal bool Closed;

			public void Close()
			{
				Closed = true;
			}

			public void Dispose()
			{
				Close();
			}

			public IDictionaryEnumerator GetEnumerator()
			{
				return Table.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		[Fact]
		public void SetFromStreamLooksUpNamesWithAndWithoutCase()
		{
			ResourceSet set = m_factory.CreateResourceSet(Open(Write("Greeting", "hello", "Count", 5, "Farewell", "bye")));
			Assert.Equal("hello", set.GetString("Greeting"));
			Assert.Equal("bye", set.GetString("Farewell"));
			Assert.Equal(5, set.GetObject("Count"));
			// Without ignoreCase the name must match exactly, so the ordinal comparison in
			// FindPosForResource finds no "greeting" and null comes back.
			Assert.Null(set.GetString("greeting"));
			Assert.Null(set.GetObject("Missing", true));
			// This first case-ignoring lookup builds the case-insensitive table from all three
			// names in the file.
			Assert.Equal("hello", set.GetString("GREETING", true));
			Assert.Equal(5, set.GetObject("count", true));
		}

		[Fact]
		public void SetFromFileName()
		{
			string zPath = Path.GetTempFileName();
			File.WriteAllBytes(zPath, Write("Greeting", "hello"));
			ResourceSet set = m_factory.CreateResourceSet(zPath);
			Assert.Equal("hello", set.GetString("Greeting"));
			set.Close();
			File.Delete(zPath);
		}

		/// <summary>
		/// Enumerating a set over a ResourceReader hands out the reader's own enumerator, which
		/// reads every entry from the file.
		/// </summary>
		[Fact]
		public void SetFromResourceReaderEnumeratesIt()
		{
			ResourceReader reader = new ResourceReader(Open(Write("a", "x", "b", 2)));
			ResourceSet set = m_factory.CreateResourceSet(reader);
			Assert.Equal("x", set.GetString("a"));
			Hashtable seen = new Hashtable();
			foreach (DictionaryEntry entry in set)
				seen.Add(entry.Key, entry.Value);
			Assert.Equal(2, seen.Count);
			Assert.Equal(2, seen["b"]);
		}

		[Fact]
		public void SetFromOtherReaderReadsItWhole()
		{
			TableReader reader = new TableReader();
			reader.Table["Greeting"] = "hello";
			reader.Table["Count"] = 5;
			ResourceSet set = m_factory.CreateResourceSet(reader);
			// Found only through the case-insensitive table, built from the entries copied at
			// construction.
			Assert.Equal("hello", set.GetString("greeting", true));
			Assert.Equal(5, set.GetObject("Count"));
			Assert.Null(set.GetObject("count"));
			// The enumerator runs over a copy of the two cached values, so it stops after exactly
			// two moves.
			IDictionaryEnumerator entries = set.GetEnumerator();
			Assert.True(entries.MoveNext());
			Assert.True(entries.MoveNext());
			Assert.False(entries.MoveNext());
			// Close disposes the set, and disposing closes m_reader, which is what sets Closed.
			set.Close();
			Assert.True(reader.Closed);
		}

		[Fact]
		public void ParameterlessFormIsNotSupported()
		{
			Assert.Throws<NotSupportedException>(() => m_factory.CreateResourceSet());
			Assert.Equal(typeof(RuntimeResourceSet), m_factory.ResourceSetType);
		}

		[Fact]
		public void ReaderEnumeratesEveryTypeCode()
		{
			DateTime when = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
			// Nineteen pairs, one for each type code that LoadObject handles. The stream value
			// comes back as a CrestronIO MemoryStream.
			byte[] data = Write("null", null, "string", "text", "bool", true, "char", 'c', "byte", (byte)200,
				"sbyte", (sbyte)-5, "int16", (short)-300, "uint16", (ushort)60000, "int32", -70000,
				"uint32", 4000000000u, "int64", -5000000000L, "uint64", 10000000000000000000ul,
				"single", 1.5f, "double", -2.25, "decimal", -12.34m, "datetime", when,
				"timespan", TimeSpan.FromMinutes(90), "bytes", new byte[] { 1, 2, 3 },
				"stream", new MemoryStream(new byte[] { 9, 8 }));
			Hashtable values = new Hashtable();
			IDictionaryEnumerator entries = new ResourceReader(Open(data)).GetEnumerator();
			while (entries.MoveNext())
				values.Add(entries.Key, entries.Value);

			Assert.Equal(19, values.Count);
			Assert.Null(values["null"]);
			Assert.Equal("text", values["string"]);
			Assert.Equal(true, values["bool"]);
			Assert.Equal('c', values["char"]);
			Assert.Equal((byte)200, values["byte"]);
			Assert.Equal((sbyte)-5, values["sbyte"]);
			Assert.Equal((short)-300, values["int16"]);
			Assert.Equal((ushort)60000, values["uint16"]);
			Assert.Equal(-70000, values["int32"]);
			Assert.Equal(4000000000u, values["uint32"]);
			Assert.Equal(-5000000000L, values["int64"]);
			Assert.Equal(10000000000000000000ul, values["uint64"]);
			Assert.Equal(1.5f, values["single"]);
			Assert.Equal(-2.25, values["double"]);
			Assert.Equal(-12.34m, values["decimal"]);
			Assert.Equal(when, values["datetime"]);
			Assert.Equal(TimeSpan.FromMinutes(90), values["timespan"]);
			Assert.Equal(new byte[] { 1, 2, 3 }, values["bytes"]);
			CrestronMemoryStream stream = (CrestronMemoryStream)values["stream"];
			byte[] read = new byte[4];
			// Only two bytes were stored, so Read gives 2 and the rest of the four-byte array
			// stays zero.
			Assert.Equal(2, stream.Read(read, 0, 4));
			Assert.Equal(new byte[] { 9, 8, 0, 0 }, read);
		}

		/// <summary>
		/// Works on a copy, so each case starts from the same valid file.
		/// </summary>
		private static byte[] Corrupt(byte[] data, int nIndex, int nValue)
		{
			byte[] copy = (byte[])data.Clone();
			BitConverter.GetBytes(nValue).CopyTo(copy, nIndex);
			return copy;
		}

		[Fact]
		public void CorruptFilesThrowBadImageFormat()
		{
			byte[] data = Write("a", "x");
			// After the magic, version and skip count: reader version, resource count, type count.
			int nReaderHeader = 12 + BitConverter.ToInt32(data, 8);
			// The name section holds the byte count, "a" in UTF-16 and its data offset; the data
			// section the type code, length and "x".
			int nNameSection = data.Length - 7 - 3;

			// A zeroed magic number, a reader version of 3 where 2 is required, and a resource
			// count of -1 each fail in ReadHeaders.
			Assert.Throws<BadImageFormatException>(() => new ResourceReader(Open(Corrupt(data, 0, 0))));
			Assert.Throws<BadImageFormatException>(() => new ResourceReader(Open(Corrupt(data, nReaderHeader, 3))));
			Assert.Throws<BadImageFormatException>(() => new ResourceReader(Open(Corrupt(data, nReaderHeader + 4, -1))));

			// nNameSection - 8 is the name's position entry, which sits just before the data
			// section offset. ReadHeaders does not check that entry, so the set is made, and the
			// lookup fails in SeekToName: 1000 is at least the name section size of 7.
			ResourceSet set = m_factory.CreateResourceSet(Open(Corrupt(data, nNameSection - 8, 1000)));
			BadImageFormatException error = Assert.Throws<BadImageFormatException>(() => set.GetString("a"));
			Assert.Equal(MRes.GetString(MRes.BadImageFormat_ResourcesNameOutOfSection, 1000, 7), error.Message);
			// nNameSection + 3 is past the length byte and "a"'s two bytes, at the data offset.
			// ReadDataPosition rejects 1000 against a data section of 3 bytes.
			set = m_factory.CreateResourceSet(Open(Corrupt(data, nNameSection + 3, 1000)));
			error = Assert.Throws<BadImageFormatException>(() => set.GetString("a"));
			Assert.Equal(MRes.GetString(MRes.BadImageFormat_ResourcesNameOutOfSection, 1000, 3), error.Message);
			// A byte count of 100 would end at nNameSection + 1 + 100, past the data section
			// offset at nNameSection + 7, so SeekToName reports the name as corrupt.
			data[nNameSection] = 100;
			set = m_factory.CreateResourceSet(Open(data));
			error = Assert.Throws<BadImageFormatException>(() => set.GetString("a"));
			Assert.Equal(MRes.GetString(MRes.BadImageFormat_ResourceNameCorrupted), error.Message);
		}

		[Fact]
		public void GetStringOfOtherTypeThrowsInvalidOperation()
		{
			ResourceSet set = m_factory.CreateResourceSet(Open(Write("Count", 5)));
			// The first call has no cached value, so LoadString reads the type code and throws
			// with its name, Int32.
			InvalidOperationException error = Assert.Throws<InvalidOperationException>(() => set.GetString("Count"));
			Assert.Equal(MRes.GetString(MRes.InvalidOperation_ResourceNotString_Type, "Int32"), error.Message);
			Assert.Equal(5, set.GetObject("Count"));
			// GetObject kept the Int32 value in the entry, so this call gets its message from
			// GetObject's own check of the cached value, not from LoadString.
			error = Assert.Throws<InvalidOperationException>(() => set.GetString("Count"));
			Assert.Equal(MRes.GetString(MRes.InvalidOperation_ResourceNotString_Name, "Count"), error.Message);
		}

		[Fact]
		public void NullNameAndClosedSetThrow()
		{
			ResourceSet set = m_factory.CreateResourceSet(Open(Write("a", "x")));
			Assert.Throws<ArgumentNullException>(() => set.GetObject(null));
			// Close sets m_resCache to null, and both lookup and enumeration check that first.
			set.Close();
			Assert.Throws<ObjectDisposedException>(() => set.GetString("a"));
			Assert.Throws<ObjectDisposedException>(() => set.GetEnumerator());
		}
	}
}
