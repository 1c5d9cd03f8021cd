using System.IO;
using System.Resources;

using SimplSharpReflection;
using CrestronStream = Crestron.SimplSharp.CrestronIO.Stream;

namespace SSCore.Resources
{
	/// <summary>
	/// Builds RuntimeResourceSet instances for the base factory. Each overload creates a new set on
	/// every call, with no caching.
	/// </summary>
	internal class DefaultResourceSetFactory : ResourceSetFactory
	{
		/// <summary>
		/// Held once so _doGetType returns the same Type object on every call.
		/// </summary>
		private static readonly System.Type k_ResourceSetType = typeof(RuntimeResourceSet);

		protected override ResourceSet _doCreateResourceSet(CrestronStream stream)
		{
			return (new RuntimeResourceSet(stream));
		}

		protected override ResourceSet _doCreateResourceSet(IResourceReader reader)
		{
			return (new RuntimeResourceSet(reader));
		}

		protected override ResourceSet _doCreateResourceSet(string zFileName)
		{
			return (new RuntimeResourceSet(zFileName));
		}

		/// <summary>
		/// A set here needs a stream, reader or file name, so the parameterless form always throws
		/// NotSupportedException.
		/// </summary>
		protected override ResourceSet _doCreateResourceSet()
		{
			throw (new System.NotSupportedException());
		}

		protected override System.Type _doGetType()
		{
			return (k_ResourceSetType);
		}
	}
}

namespace SSCore.Runtime.Serialization.Formatters.Binary
{
    using SSCore.Runtime.Serialization;
    using System.IO;
    using System.Reflection;

    //Representation for a parsed BinaryAssembly
    internal struct BinaryAssembly
    {
        //the string id referenced to in the declaration
        internal int assemId;
        //the string value associated with this assembly
        internal string assemblyString;
    }

    /// <summary>
    /// The numbers are the record tags in the serialized data, so renumbering breaks reading
    /// existing streams.
    /// </summary>
    internal enum BinaryHeaderEnum
    {
        ArraySinglePrimitive = 15,
        Assembly = 12,
        MemberReference = 9,
        MessageEnd = 11,
        ObjectString = 6,
        ObjectWithMapTyped = 4,
        ObjectWithMapTypedAssemId = 5,
        SerializedStreamHeader = 0
    }

    //Representation for a serialized string
    internal struct BinaryObjectString
    {
        //object id associated w/ this string
        internal int objectId;
        //the string data this object represents
        internal string value;
    }

    internal struct BinaryObjectUser
    {
        internal string typeName;
        internal int assemId;
    }

    internal struct BinaryObjectWithMapTyped
    {
        internal BinaryHeaderEnum binaryHeaderEnum;
        internal int objectId;
        //name of the Class
        internal string name;
        //number of members in this CLIObject
        internal int numMembers;
        //array of member names
        internal string[] memberNames;
        //array of binaryTypeEnums signifying the type of each member
        internal BinaryTypeEnum[] binaryTypeEnum;
        //array of typeInformations corresponding the Types that are ObjectUser or PrimitiveArray
        internal object[] typeInformation;
        internal int assemId;
    }

    /// <summary>
    /// Values follow the serialized encoding; only these three member kinds are listed.
    /// </summary>
    internal enum BinaryTypeEnum
    {
        ObjectUser = 0x04,
        Primitive = 0x00,
        PrimitiveArray = 0x07
    }

    /// <summary>
    /// Only Boolean, Byte and Int32 are defined; other numbers have no name here.
    /// </summary>
    internal enum InternalPrimitiveType
    {
        Boolean = 1,
        Byte = 2,
        Int32 = 8,
    }

    //Stores a reference to an object that has been recently
    //serialized
    internal struct MemberReference
    {
        //Id of referenced object
        internal int idRef;
    }

    internal struct PrimitiveArray
    {
        //Id for object
        internal int idRef;
        //length of Array
        internal int length;
        //determined by the type of primitive in the Array
        internal InternalPrimitiveType ipt;
    }
}
