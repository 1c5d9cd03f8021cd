namespace SSCore.Resources
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Resources;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Orders, compares and hashes resource names by ordinal char value, so the results do not
    /// depend on culture.
    /// </summary>
    internal sealed class FastResourceComparer : IComparer, IEqualityComparer, IComparer<string>, IEqualityComparer<string>
    {
        /// <summary>
        /// This comparer holds no state, so one shared instance serves all callers.
        /// </summary>
        internal static readonly FastResourceComparer Default = new FastResourceComparer();

        public int Compare(object a, object b)
        {
            if (a == b)
                return 0;

            // A non-string argument throws InvalidCastException. Two identical references,
            // including two nulls, already returned 0 above.
            string sa = (string)a,
                sb = (string)b;
            return String.CompareOrdinal(sa, sb);
        }

        public int Compare(string a, string b)
        {
            return String.CompareOrdinal(a, b);
        }

        /// <summary>
        /// Hashtable lookups through this comparer use HashFunction and ordinal equality.
        /// </summary>
        internal static Hashtable NewTable()
        {
            return new Hashtable(Default);
        }

        public bool Equals(object a, object b)
        {
            // Test for referential equality first.
            if (a == b)
                return true;

            string sa = (string)a,
                sb = (string)b;
            return String.Equals(sa, sb);
        }

        public bool Equals(string a, string b)
        {
            return String.Equals(a, b);
        }

        /// <summary>
        /// a points to little-endian UTF-16 data of byteLen bytes. An odd trailing byte is left out
        /// of the char count.
        /// </summary>
        internal unsafe static int CompareOrdinal(byte* a, int byteLen, String b)
        {
            int charLen = byteLen >> 1;
            int result = 0;
            int i = 0;
            int length = charLen;
            if (length > b.Length)
                length = b.Length;
            while (i < length && result == 0) {
                // The low byte comes first, so the bytes 0x42, 0x00 give 'B'.
                char ca = (char)(*a | (*(a + 1) << 8));
                ++a;
                ++a;
                // The sign of the char difference gives the order.
                result = ca - b[i++];
            }

            if (result != 0)
                return result;

            // Handle the case where we compared up through the end of a string:
            // "Bob" vs. "Boba".  In that case we should return -2, or perhaps -1.
            return byteLen - b.Length * 2;
        }

        public unsafe static int CompareOrdinal(string a, byte[] bytes, int bCharLength)
        {
            int i = 0;
            int result = 0;
            int length = a.Length;
            if (length > bCharLength)
                length = bCharLength;
            
            if (bCharLength == 0) {
                if (a.Length > 0) {
                    return -1;
                } else {
                    return 0;
                }
            }

            // The array is pinned so it can be read through a pointer. It must hold at least 2 *
            // length bytes.
            fixed (byte* b = bytes) {
                byte* bp = b;
                while (i < length && result == 0) {
                    int bytes_i = (*bp | (*(bp + 1) << 8));
                    result = a[i++] - bytes_i;

                    bp += 2;
                }
            }

            if (result != 0)
                return result;

            // Handle the case where we compared up through the end of a string:
            // "Bob" vs. "Boba".  In that case we should return -2, or perhaps -1.
            return a.Length - bCharLength;
        }

        public static int CompareOrdinal(byte[] bytes, int aCharLength, String b)
        {
            // The arguments are swapped, so the result is negated to keep the order of a against
            // b.
            return -CompareOrdinal(b, bytes, aCharLength);
        }

        public unsafe static int CompareOrdinal(string a, char* b, int bCharLength)
        {
            int result = 0;
            int i = 0;
            int length = a.Length;
            if (length > bCharLength)
                length = bCharLength;
            while (i < length && result == 0) {
                result = a[i++] - *b;
                ++b;
            }

            if (result != 0)
                return result;

            // Handle the case where we compared up through the end of a string:
            // "Bob" vs. "Boba".  In that case we should return -2, or perhaps -1.
            return a.Length - bCharLength;
        }

        public unsafe static int CompareOrdinal(char* a, int aCharLength, String b)
        {
            return -CompareOrdinal(b, a, aCharLength);
        }

        public int GetHashCode(object key)
        {
            String s = (String)key;
            return HashFunction(s);
        }

        public int GetHashCode(string key)
        {
            return HashFunction(key);
        }

        // This hash function MUST NOT CHANGE.  It is stored on disk!
        internal unsafe static int HashFunction(String key)
        {
            int keyLen = key.Length;
            uint hash = 5381;

            fixed (char* pkey = key) {
                char* p = pkey;
                for (char* end = pkey + keyLen; p < end; p += 1) {
                    hash = ((hash << 5) + hash) ^ (uint)*p;
                }
            }

            // Reinterprets the bits, so the result may be negative.
            return (int)hash;
        }
    }  // class FastResourceComparer
}
