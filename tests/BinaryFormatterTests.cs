/*
 * Checks that a user-type resource is rebuilt through BinaryFormatter. PointRecords writes one
 * Point's records by hand, and ReadPoint wraps them in a .resources file made with the framework's
 * ResourceWriter and reads them back through the factory's set. The tests check the rebuilt
 * members, or the SerializationException thrown for changed records.
 */
namespace SSCore.Tests
{
	using System.IO;
	using System.Resources;
	using SSCore.Resources;
	using SSCore.Runtime.Serialization;
	using Xunit;

	public class Point
	{
		public int X { get; set; }
		public bool Flag { get; set; }
		public byte[] Data { get; set; }
	}

	public class BinaryFormatterTests
	{
		/// <summary>
		/// The records of a Point as the binary serialization format lays them out; the byte array
		/// comes after the reference to it.
		/// </summary>
		private static byte[] PointRecords(string zClassName, string zMemberName, byte arrayRecord)
		{
			MemoryStream output = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(output);
			// header: root id, header id, major and minor version
			writer.Write((byte)0);
			writer.Write(1);
			writer.Write(-1);
			writer.Write(1);
			writer.Write(0);
			// An assembly record with id 2 and the test assembly's full name. The object's
			// trailing 2 names it, so the proxy is asked for the class name plus this assembly.
			writer.Write((byte)12);
			writer.Write(2);
			writer.Write(typeof(Point).Assembly.FullName);
			// object 1: three members, two primitives (Int32, Boolean) and a Byte array, of assembly 2
			writer.Write((byte)5);
			writer.Write(1);
			writer.Write(zClassName);
			writer.Write(3);
			writer.Write(zMemberName);
			writer.Write("Flag");
			writer.Write("Data");
			// Three kind bytes, one per member, then the type information: one byte for each
			// primitive and the element type byte for the array.
			writer.Write(new byte[] { 0, 0, 7, 8, 1, 2 });
			writer.Write(2);
			writer.Write(42);
			writer.Write(true);
			writer.Write((byte)9);
			// Data's value is a reference to id 3. The array record that follows gets id 3 and
			// length 3, so the fixup sets Data only after the end record is read.
			writer.Write(3);
			writer.Write(arrayRecord);
			writer.Write(3);
			writer.Write(3);
			writer.Write((byte)2);
			writer.Write(new byte[] { 1, 2, 3 });
			writer.Write((byte)11);
			return output.ToArray();
		}

		private static object ReadPoint(byte[] records)
		{
			MemoryStream output = new MemoryStream();
			ResourceWriter writer = new ResourceWriter(output);
			// The records are stored as they are under Point's type name. That gives the resource
			// a user type code, so LoadObject hands the bytes to BinaryFormatter.
			writer.AddResourceData("point", typeof(Point).AssemblyQualifiedName, records);
			writer.Generate();
			return new DefaultResourceSetFactory().CreateResourceSet(ResourceSetTests.Open(output.ToArray())).GetObject("point");
		}

		[Fact]
		public void UserTypeResourceGivesItsObject()
		{
			Point point = (Point)ReadPoint(PointRecords("SSCore.Tests.Point", "X", 15));
			Assert.Equal(42, point.X);
			Assert.True(point.Flag);
			Assert.Equal(new byte[] { 1, 2, 3 }, point.Data);
		}

		[Fact]
		public void CorruptRecordsThrowSerializationException()
		{
			// In order: an array record byte the formatter does not accept, a class name for which
			// no type is found so CreateObject gives null, and a member name Point has no property
			// for.
			Assert.Throws<SerializationException>(() => ReadPoint(PointRecords("SSCore.Tests.Point", "X", 16)));
			Assert.Throws<SerializationException>(() => ReadPoint(PointRecords("SSCore.Tests.Nothing", "X", 15)));
			Assert.Throws<SerializationException>(() => ReadPoint(PointRecords("SSCore.Tests.Point", "Y", 15)));
		}
	}
}
