/*
 * Maps integer message identifiers to English texts and formats those texts with caller arguments.
 * The constants are the identifiers, and only some of them have a text in dictStrings. GetString
 * looks the identifier up there and returns a fixed fallback naming the number when no text
 * exists; otherwise it hands the text and the arguments to string.Format. The static initializer
 * builds the dictionary once, so no setup call is needed before a lookup.
 */
using System;
using System.Collections.Generic;
namespace System
{
    /// <summary>
    /// Holds no instance state; callers use only the constants and the static GetString.
    /// </summary>
    internal sealed class MRes
    {
        /// <summary>
        /// dictStrings is keyed by these values, so two constants with texts must not share one.
        /// </summary>
        internal const int Arg_AccessException = 130;

        /// <summary>
        /// Like most constants here, this one has no text in dictStrings, so
        /// GetString(Arg_ApplicationException) returns "Unknown resource reference: 126" rather
        /// than a message.
        /// </summary>
        internal const int Arg_ApplicationException = 126;

        internal const int Arg_ArgumentException = 40;

        internal const int Arg_ArgumentOutOfRangeException = 39;

        internal const int Arg_BadImageFormatException = 59;

        internal const int Arg_EnumIllegalVal = 104;

        internal const int Arg_FormatException = 127;

        internal const int Arg_InvalidBase = 43;

        internal const int Arg_InvalidOperationException = 124;

        /// <summary>
        /// Has the text "Member not found: {0}"; GetString(Arg_MissingMemberException, "Foo") gives
        /// "Member not found: Foo".
        /// </summary>
        internal const int Arg_MissingMemberException = 131;

        internal const int Arg_NotSupportedException = 123;

        internal const int Arg_ParamName_Name = 38;

        internal const int Arg_PlatformNotSupported = 125;

        internal const int Arg_RegBadKeyKind = 105;

        internal const int Arg_RegInvalidKeyName = 106;

        internal const int Arg_RegKeyDelHive = 107;

        internal const int Arg_RegKeyNoRemoteConnect = 108;

        internal const int Arg_RegKeyNotFound = 109;

        internal const int Arg_RegKeyOutOfRange = 110;

        internal const int Arg_RegKeyStrLenBug = 111;

        internal const int Arg_RegSetBadArrType = 112;

        internal const int Arg_RegSetMismatchedKind = 113;

        internal const int Arg_RegSetStrArrNull = 114;

        internal const int Arg_RegSubKeyAbsent = 115;

        internal const int Arg_RegSubKeyValueAbsent = 116;

        internal const int Arg_TimeoutException = 41;

        internal const int Arg_UnauthorizedAccessException = 129;

        /// <summary>
        /// Its text takes two arguments, so GetString(Arg_UnknownTypeCode, 7) with only one throws
        /// FormatException, because {1} has no value; with (7, "X") it gives "Unknown type code: 7
        /// X".
        /// </summary>
        internal const int Arg_UnknownTypeCode = 42;

        internal const int Argument_EmptyFileName = 51;

        internal const int Argument_InvalidFlag = 49;

        internal const int Argument_InvalidPermissionState = 44;

        internal const int Argument_InvalidSubPath = 52;

        internal const int Argument_InvalidValue = 48;

        internal const int Argument_PathEmpty = 50;

        /// <summary>
        /// Its text has no placeholder, so string.Format ignores any arguments passed with it.
        /// </summary>
        internal const int Argument_StreamNotReadable = 46;

        internal const int Argument_StreamNotWritable = 47;

        internal const int Argument_WrongType = 45;

        internal const int ArgumentNull_Generic = 121;

        internal const int ArgumentNull_Key = 54;

        internal const int ArgumentNull_WithParamName = 122;

        /// <summary>
        /// Fixed text with no placeholder; arguments passed with it do not appear in the result.
        /// </summary>
        internal const int ArgumentOutOfRange_NeedNonNegNum = 53;

        internal const int AssemblyNotFound_FileName = 35;

        /// <summary>
        /// Fixed text; unlike BadImageFormat_ResourcesNameOutOfSection, it needs no arguments.
        /// </summary>
        internal const int BadImageFormat_ResourceNameCorrupted = 61;

        internal const int BadImageFormat_ResourcesHeaderCorrupted = 62;

        /// <summary>
        /// Its text has two placeholders, {0} and {1}, so callers must pass at least two arguments
        /// to GetString.
        /// </summary>
        internal const int BadImageFormat_ResourcesNameOutOfSection = 60;

        internal const int Crypt_CertCreationFailed = 136;

        internal const int FileNotFound_FileName = 34;

        internal const int Format_NeedSingleChar = 102;

        internal const int InvalidCast_DBNull = 90;

        internal const int InvalidCast_Empty = 91;

        internal const int InvalidCast_FromTo = 103;

        internal const int InvalidCast_IConvertible = 92;

        internal const int InvalidOperation_RegRemoveSubKey = 117;

        /// <summary>
        /// Its text takes one argument; GetString(InvalidOperation_ResourceNotString_Name, "Title")
        /// gives "Resource not a String name: Title".
        /// </summary>
        internal const int InvalidOperation_ResourceNotString_Name = 58;

        /// <summary>
        /// Same single-argument form as the name variant, with a type in place of a name.
        /// </summary>
        internal const int InvalidOperation_ResourceNotString_Type = 57;

        internal const int InvalidOperation_TimeoutsNotSupported = 56;

        internal const int InvalidOperation_UnknownWin32Error = 55;

        internal const int InvalidProgram_Default = 128;

        internal const int IO_CannotCreateDirectory = 33;

        /// <summary>
        /// Its text takes one argument; GetString(IO_InvalidStringLen_Len, -3) gives "Invalid
        /// string length: -3".
        /// </summary>
        internal const int IO_InvalidStringLen_Len = 30;

        internal const int IO_SharingViolation_File = 29;

        internal const int IO_SourceDestMustBeDifferent = 31;

        internal const int IO_SourceDestMustHaveSameRoot = 32;

        internal const int IsolatedStorage_ApplicationGrantSet = 6;

        internal const int IsolatedStorage_ApplicationMissingIdentity = 1;

        internal const int IsolatedStorage_ApplicationNoEvidence = 8;

        internal const int IsolatedStorage_ApplicationUndefined = 25;

        internal const int IsolatedStorage_AssemblyGrantSet = 4;

        internal const int IsolatedStorage_AssemblyMissingIdentity = 0;

        internal const int IsolatedStorage_AssemblyNoEvidence = 9;

        internal const int IsolatedStorage_AssemblyUndefined = 26;

        internal const int IsolatedStorage_CreateDirectory = 13;

        internal const int IsolatedStorage_CurrentSizeUndefined = 23;

        internal const int IsolatedStorage_DeleteDirectories = 11;

        internal const int IsolatedStorage_DeleteDirectory = 14;

        internal const int IsolatedStorage_DeleteFile = 12;

        internal const int IsolatedStorage_DomainGrantSet = 5;

        internal const int IsolatedStorage_DomainMissingIdentity = 2;

        internal const int IsolatedStorage_DomainNoEvidence = 10;

        internal const int IsolatedStorage_DomainUndefined = 24;

        internal const int IsolatedStorage_Exception = 21;

        internal const int IsolatedStorage_FileOpenMode = 17;

        internal const int IsolatedStorage_Init = 7;

        internal const int IsolatedStorage_NoManifest = 3;

        internal const int IsolatedStorage_Operation = 15;

        internal const int IsolatedStorage_path = 16;

        internal const int IsolatedStorage_QuotaIsUndefined = 22;

        internal const int IsolatedStorage_QuotaViolation = 28;

        internal const int IsolatedStorage_Scope_Invalid = 20;

        internal const int IsolatedStorage_Scope_U_R_M = 19;

        internal const int IsolatedStorage_SeekOrigin = 18;

        internal const int IsolatedStorage_StoreNotOpen = 27;

        internal const int NotSupported_Method = 68;

        internal const int NotSupported_OpenGenericParameterBaseType = 71;

        internal const int NotSupported_OpenGenericParameterGetInterfaces = 72;

        internal const int NotSupported_OpenGenericParameterGetNestedTypes = 73;

        internal const int NotSupported_OpenGenericParameterIsAssignableFrom = 70;

        internal const int NotSupported_OpenGenericParameterIsSubclassOf = 69;

        internal const int NotSupported_OpenGenericParameterReflectedType = 74;

        internal const int NotSupported_OpenMethodCallingConvention = 86;

        internal const int NotSupported_OpenMethodInvoke = 83;

        internal const int NotSupported_OpenMethodParams = 84;

        internal const int NotSupported_OpenMethodReturnType = 87;

        internal const int NotSupported_OpenMethodToString = 85;

        internal const int NotSupported_OpenTypeGetEvent = 75;

        internal const int NotSupported_OpenTypeGetEvents = 76;

        internal const int NotSupported_OpenTypeGetField = 77;

        internal const int NotSupported_OpenTypeGetFields = 78;

        internal const int NotSupported_OpenTypeGetMember = 79;

        internal const int NotSupported_OpenTypeGetMembers = 80;

        internal const int NotSupported_OpenTypeGetMethods = 81;

        internal const int NotSupported_OpenTypeGetProperties = 82;

        internal const int NotSupported_UnreadableStream = 65;

        internal const int NotSupported_UnseekableStream = 66;

        internal const int NotSupported_UnwritableStream = 67;

        /// <summary>
        /// Has no text, so it falls back to "Unknown resource reference: 63";
        /// ObjectDisposed_ResourceSet is the disposal message that has a text.
        /// </summary>
        internal const int ObjectDisposed_Generic = 63;

        internal const int ObjectDisposed_RegKeyClosed = 118;

        /// <summary>
        /// Fixed text with no placeholder.
        /// </summary>
        internal const int ObjectDisposed_ResourceSet = 64;

        internal const int Overflow_Byte = 93;

        internal const int Overflow_Char = 94;

        internal const int Overflow_Int16 = 95;

        internal const int Overflow_Int32 = 96;

        internal const int Overflow_Int64 = 97;

        internal const int Overflow_SByte = 98;

        internal const int Overflow_UInt16 = 99;

        internal const int Overflow_UInt32 = 100;

        internal const int Overflow_UInt64 = 101;

        internal const int PathNotFound_Path = 36;

        internal const int PathTooLong = 37;

        internal const int Security_RegistryPermission = 119;

        internal const int TypeLoad_Assembly = 135;

        internal const int TypeLoad_Generic = 132;

        /// <summary>
        /// Its text takes one argument, the type name, which is placed after "Could not load type:
        /// ".
        /// </summary>
        internal const int TypeLoad_Type = 134;

        /// <summary>
        /// Has no text, unlike TypeLoad_Type, so GetString returns "Unknown resource reference:
        /// 133" and ignores any arguments.
        /// </summary>
        internal const int TypeLoad_TypeAssembly = 133;

        internal const int UnauthorizedAccess_IODenied_Path = 88;

        internal const int UnauthorizedAccess_RegistryKeyGeneric_Key = 89;

        internal const int UnauthorizedAccess_RegistryNoWrite = 120;

        /// <summary>
        /// Keyed by the constants above. A duplicate key makes the initializer's Add throw during
        /// type initialization, and every later use of MRes then fails with
        /// TypeInitializationException.
        /// Texts go through string.Format, so a literal brace must be written doubled.
        /// </summary>
        private static readonly Dictionary<int, string> dictStrings = new Dictionary<int, string>
        {
            { Argument_StreamNotReadable, "Argument stream not readable" },
            { ArgumentOutOfRange_NeedNonNegNum, "Argument out of range - need non-negative number" },
            { IO_InvalidStringLen_Len, "Invalid string length: {0}" },
            { BadImageFormat_ResourceNameCorrupted, "Bad image format - resource name corrupted" },
            { BadImageFormat_ResourcesNameOutOfSection, "Bad image format - resource name out of section: {0}, {1}" },
            { BadImageFormat_ResourcesHeaderCorrupted, "Bad image format - resource header corrupted" },
            { InvalidOperation_ResourceNotString_Type, "Resource not a String type: {0}" },
            { InvalidOperation_ResourceNotString_Name, "Resource not a String name: {0}" },
            { ObjectDisposed_ResourceSet, "Resource set has been disposed" },
            { Arg_UnknownTypeCode, "Unknown type code: {0} {1}" },
            { Arg_MissingMemberException, "Member not found: {0}" },
            { TypeLoad_Type, "Could not load type: {0}" }
        };

        /// <summary>
        /// Looks resource up in dictStrings and formats the text it finds with args. An identifier
        /// without an entry yields a fallback string instead of an exception. When no arguments are
        /// given, args is an empty array, so a text containing {0} then makes string.Format throw
        /// FormatException.
        /// </summary>
        internal static string GetString(int resource, params object[] args)
        {
            string format;
            // TryGetValue avoids the KeyNotFoundException an indexer lookup would throw for
            // identifiers that have no text.
            if (!MRes.dictStrings.TryGetValue(resource, out format))
            {
                // The number is appended as text, for example 999 gives "Unknown resource
                // reference: 999"; args is not used on this path, so a missing text never raises a
                // format error.
                return "Unknown resource reference: " + resource;
            }
            // string.Format throws FormatException when the text names a placeholder index at or
            // beyond args.Length, and ArgumentNullException when args itself is passed as null;
            // extra arguments are ignored. For example, "Unknown type code: {0} {1}" with args {7,
            // "X"} returns "Unknown type code: 7 X".
            return string.Format(format, args);
        }
    }

}
