/*
 * Holds one mapping from a BMZ number to a three-part SecoNET address as four mutable bytes.
 * Instances sort by BMZ number alone and clone by a shallow field copy.
 */
using System;

namespace EspaProgWin.DataClasses
{
    /// <summary>
    /// Zuordnung einer BMZ-Nummer zu ihrer SecoNET-Adresse (Subnetz, Knoten, Teilnehmer)
    /// </summary>
    public class BmzZuordnung : IComparable<BmzZuordnung>, IComparable, ICloneable
    {
        private byte m_bmz;
        private byte m_subnet;
        private byte m_node;
        private byte m_client;

        public byte Bmz
        {
            get { return m_bmz; }
            set { m_bmz = value; }
        }

        public byte Subnet
        {
            get { return m_subnet; }
            set { m_subnet = value; }
        }

        public byte Node
        {
            get { return m_node; }
            set { m_node = value; }
        }

        public byte Client
        {
            get { return m_client; }
            set { m_client = value; }
        }

        /// <summary>
        /// Only Bmz is compared, so two entries with the same BMZ number but different addresses
        /// count as equal. A null other sorts before this one, since the method returns 1.
        /// </summary>
        public int CompareTo(BmzZuordnung _other)
        {
            if (_other == null)
                return 1;
            return m_bmz.CompareTo(_other.m_bmz);
        }

        /// <summary>
        /// An argument that is not a BmzZuordnung becomes null through the as-cast, so it compares
        /// as 1 instead of throwing.
        /// </summary>
        public int CompareTo(object _obj)
        {
            return CompareTo(_obj as BmzZuordnung);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
