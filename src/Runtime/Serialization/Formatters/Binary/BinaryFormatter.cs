/*
 * Rebuilds the object graph that a user-type resource holds. Deserialize reads records until the
 * end record, and ReadRecord dispatches on each header byte to read assembly names, objects,
 * strings, references and primitive arrays. Every object, string and array is kept under its
 * object id in m_objects, and objects are created and filled through the IObjectProxy. A member
 * whose value is a reference is queued as a Fixup and set only after the last record. The stream
 * header's root id picks the object that is returned. The tables are replaced at the start of each
 * Deserialize call, so nothing carries over from an earlier call.
 */
namespace SSCore.Runtime.Serialization.Formatters.Binary
{
    using System;
    using System.Collections;
    using SSCore.Resources;

    /// <summary>
    /// Reads the records of the binary serialization format that a resource of a user type holds,
    /// and builds its objects through an IObjectProxy.
    /// </summary>
    internal sealed class BinaryFormatter
    {
        private readonly IObjectProxy m_proxy;
        private FastBinaryReader m_reader;
        /// <summary>
        /// Set by the stream header record; Deserialize returns whatever m_objects holds under it,
        /// and Hashtable gives null for an id that no record stored.
        /// </summary>
        private int m_nRootId;
        //object ids to the objects, strings and arrays read so far
        private Hashtable m_objects;
        //assembly ids to assembly strings
        private Hashtable m_assemblies;
        //members whose value is a reference, set once every record is read
        private ArrayList m_fixups;

        //a member that waits for the object that a MemberReference names
        private struct Fixup
        {
            internal object target;
            internal string memberName;
            internal MemberReference reference;
        }

        internal BinaryFormatter(IObjectProxy proxy)
        {
            m_proxy = proxy;
        }

        /// <summary>
        /// Leaves the reader just past the end record. A fixup whose id was never stored sets its
        /// member to null, since the Hashtable lookup gives null for a missing key.
        /// </summary>
        internal object Deserialize(FastBinaryReader reader)
        {
            m_reader = reader;
            m_objects = new Hashtable();
            m_assemblies = new Hashtable();
            m_fixups = new ArrayList();
            BinaryHeaderEnum header;
            do
                ReadRecord(out header);
            while (header != BinaryHeaderEnum.MessageEnd);
            // A reference may name an object that comes after it.
            foreach (Fixup fixup in m_fixups)
                SetMember(fixup.target, fixup.memberName, m_objects[fixup.reference.idRef]);
            return m_objects[m_nRootId];
        }

        /// <summary>
        /// Gives the value that a record stands for where it can be a member's value: an object, a
        /// string, an array or an unresolved MemberReference. Header, assembly and end records give
        /// null, and the out header tells callers which record came.
        /// </summary>
        private object ReadRecord(out BinaryHeaderEnum header)
        {
            header = (BinaryHeaderEnum)m_reader.ReadByte();
            switch (header)
            {
                case BinaryHeaderEnum.SerializedStreamHeader:
                    m_nRootId = m_reader.ReadInt32();
                    // the header id, then the major and minor version
                    m_reader.ReadInt32();
                    m_reader.ReadInt32();
                    m_reader.ReadInt32();
                    return null;
                case BinaryHeaderEnum.Assembly:
                    BinaryAssembly assembly;
                    // Assembly ids map to assembly strings, which ReadObject later appends to a
                    // type name.
                    assembly.assemId = m_reader.ReadInt32();
                    assembly.assemblyString = m_reader.ReadString();
                    m_assemblies[assembly.assemId] = assembly.assemblyString;
                    return null;
                case BinaryHeaderEnum.ObjectWithMapTyped:
                case BinaryHeaderEnum.ObjectWithMapTypedAssemId:
                    return ReadObject(header);
                case BinaryHeaderEnum.ObjectString:
                    BinaryObjectString objectString;
                    objectString.objectId = m_reader.ReadInt32();
                    objectString.value = m_reader.ReadString();
                    m_objects[objectString.objectId] = objectString.value;
                    return objectString.value;
                case BinaryHeaderEnum.MemberReference:
                    MemberReference reference;
                    reference.idRef = m_reader.ReadInt32();
                    // Only the id is read here; ReadObject queues the reference and Deserialize
                    // resolves it after the end record.
                    return reference;
                case BinaryHeaderEnum.ArraySinglePrimitive:
                    return ReadArray();
                case BinaryHeaderEnum.MessageEnd:
                    return null;
            }
            // Any header byte the switch does not handle ends the read with a
            // SerializationException.
            throw UnknownCode(typeof(BinaryHeaderEnum), (int)header);
        }

        /// <summary>
        /// Reads the fields in this order: id, class name, member count, member names, one kind
        /// byte per member, extra type information for each kind, then an assembly id for the
        /// AssemId header only. The member values follow in member order.
        /// </summary>
        private object ReadObject(BinaryHeaderEnum header)
        {
            BinaryObjectWithMapTyped record;
            record.binaryHeaderEnum = header;
            record.objectId = m_reader.ReadInt32();
            record.name = m_reader.ReadString();
            record.numMembers = m_reader.ReadInt32();
            record.memberNames = new string[record.numMembers];
            for (int i = 0; i < record.numMembers; i++)
                record.memberNames[i] = m_reader.ReadString();
            record.binaryTypeEnum = new BinaryTypeEnum[record.numMembers];
            for (int i = 0; i < record.numMembers; i++)
                record.binaryTypeEnum[i] = (BinaryTypeEnum)m_reader.ReadByte();
            record.typeInformation = new object[record.numMembers];
            for (int i = 0; i < record.numMembers; i++)
            {
                switch (record.binaryTypeEnum[i])
                {
                    case BinaryTypeEnum.Primitive:
                    case BinaryTypeEnum.PrimitiveArray:
                        record.typeInformation[i] = (InternalPrimitiveType)m_reader.ReadByte();
                        break;
                    // The type name and assembly id are read only so that the following bytes line
                    // up. The object itself is later read from its own record, which names its own
                    // class.
                    case BinaryTypeEnum.ObjectUser:
                        BinaryObjectUser user;
                        user.typeName = m_reader.ReadString();
                        user.assemId = m_reader.ReadInt32();
                        record.typeInformation[i] = user;
                        break;
                    default:
                        throw UnknownCode(typeof(BinaryTypeEnum), (int)record.binaryTypeEnum[i]);
                }
            }
            string zTypeName = record.name;
            // Builds an assembly-qualified name for the proxy, such as "SSCore.Tests.Point" joined
            // by ", " to the assembly's full name. An unknown assembly id leaves the bare class
            // name.
            if (header == BinaryHeaderEnum.ObjectWithMapTypedAssemId)
            {
                record.assemId = m_reader.ReadInt32();
                string zAssembly = (string)m_assemblies[record.assemId];
                if (zAssembly != null)
                    zTypeName = zTypeName + ", " + zAssembly;
            }

            // No constructor arguments are passed, so with DefaultObjectProxy the type needs a
            // public constructor that takes none.
            object obj = m_proxy.CreateObject(zTypeName, new object[0]);
            if (obj == null)
                throw new SerializationException(MRes.GetString(MRes.TypeLoad_Type, zTypeName));
            // The object is registered before its members are read, so a reference to it from a
            // later record can still be resolved at fixup time.
            m_objects[record.objectId] = obj;
            for (int i = 0; i < record.numMembers; i++)
            {
                object value;
                // Only Primitive members are read inline. Every other kind, including
                // PrimitiveArray, takes its value from a whole record that follows.
                if (record.binaryTypeEnum[i] == BinaryTypeEnum.Primitive)
                    value = ReadPrimitive((InternalPrimitiveType)record.typeInformation[i]);
                else
                {
                    // An assembly record may come before the object that is the value.
                    BinaryHeaderEnum valueHeader;
                    // Assembly records give null from ReadRecord, so they are passed over until a
                    // record that carries the value.
                    do
                        value = ReadRecord(out valueHeader);
                    while (valueHeader == BinaryHeaderEnum.Assembly);
                }
                if (value is MemberReference)
                {
                    Fixup fixup;
                    fixup.target = obj;
                    fixup.memberName = record.memberNames[i];
                    fixup.reference = (MemberReference)value;
                    m_fixups.Add(fixup);
                }
                else
                    SetMember(obj, record.memberNames[i], value);
            }
            return obj;
        }

        /// <summary>
        /// Reads the array's id, its length and its element type. Only Boolean, Byte and Int32
        /// elements are accepted, and a negative length makes the array allocation throw
        /// OverflowException.
        /// </summary>
        private Array ReadArray()
        {
            PrimitiveArray record;
            record.idRef = m_reader.ReadInt32();
            record.length = m_reader.ReadInt32();
            record.ipt = (InternalPrimitiveType)m_reader.ReadByte();
            Array array;
            switch (record.ipt)
            {
                case InternalPrimitiveType.Boolean:
                    array = new bool[record.length];
                    break;
                case InternalPrimitiveType.Byte:
                    array = new byte[record.length];
                    break;
                case InternalPrimitiveType.Int32:
                    array = new int[record.length];
                    break;
                default:
                    throw UnknownCode(typeof(InternalPrimitiveType), (int)record.ipt);
            }
            for (int i = 0; i < record.length; i++)
                array.SetValue(ReadPrimitive(record.ipt), i);
            // The array is stored after its elements are read, under the id that a MemberReference
            // names.
            m_objects[record.idRef] = array;
            return array;
        }

        private object ReadPrimitive(InternalPrimitiveType ipt)
        {
            switch (ipt)
            {
                case InternalPrimitiveType.Boolean:
                    return m_reader.ReadBoolean();
                case InternalPrimitiveType.Byte:
                    return m_reader.ReadByte();
                case InternalPrimitiveType.Int32:
                    return m_reader.ReadInt32();
            }
            throw UnknownCode(typeof(InternalPrimitiveType), (int)ipt);
        }

        /// <summary>
        /// DefaultObjectProxy returns false where there is no public writable property of that
        /// name, and this turns it into a SerializationException that names the member.
        /// </summary>
        private void SetMember(object obj, string zMemberName, object value)
        {
            if (!m_proxy.SetProperty(obj, zMemberName, value))
                throw new SerializationException(MRes.GetString(MRes.Arg_MissingMemberException, zMemberName));
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so callers write "throw UnknownCode(...)"
        /// and the compiler sees that the path ends.
        /// </summary>
        private static SerializationException UnknownCode(Type enumType, int nCode)
        {
            return new SerializationException(MRes.GetString(MRes.Arg_UnknownTypeCode, enumType.Name, nCode));
        }
    }
}
