/*
 * Maps resource names to entries holding an integer offset and an optional value. Add stores each
 * entry with no value; callers walk the table through GetEnumerator and may set ResourceValue
 * later, checking HasReadValue first.
 */
namespace SSCore.Resources
{
    using System;
    using System.Collections;
    using System.Resources;

    internal class ResourceTable
    {
        /// <summary>
        /// Uses the default Hashtable comparer, so a duplicate or null key makes Add throw.
        /// </summary>
        private Hashtable m_table = new Hashtable();


        public void Add(String zKey, int nOffset)
        {
            ResourceTable.ResourceEntry re = new ResourceTable.ResourceEntry(nOffset);
            m_table.Add(zKey, re);
        }

        public IDictionaryEnumerator GetEnumerator()
        {
            return m_table.GetEnumerator();
        }



        internal class ResourceEntry
        {
            private int m_nOffset;
            private object m_zResourceValue;

            public ResourceEntry(int nOffset)
                : this(nOffset, null)
            {
            }

            public ResourceEntry(int nOffset, object zResourceValue)
            {
                m_nOffset = nOffset;
                m_zResourceValue = zResourceValue;
            }

            public bool HasReadValue()
            {
                // A value that is itself null still counts as unread.
                return m_zResourceValue != null;
            }

            public int Offset { get { return m_nOffset; } }

            public object ResourceValue
            {
                get { return m_zResourceValue; }
                set { m_zResourceValue = value; }
            }
        }
    }
}
