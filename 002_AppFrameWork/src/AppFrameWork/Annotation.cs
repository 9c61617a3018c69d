/*
 * Holds one annotation record: a start and stop position kept as doubles, a one-byte count and an
 * unsigned 64-bit value, all exposed through plain get/set properties with no range checks, so a
 * stop below the start is accepted as given.
 */
namespace AppFrameWork
{
    /// <summary>
    /// Class which defines the Annotation for a signal.
    /// </summary>

    public class Annotation
    {
        #region Properties
            private double m_StartIndex;
        private double m_StopIndex;
        private byte m_AnnoCount;
        private ulong m_AnnoValue;
        /// <summary>
        /// Sets every field to zero explicitly, so a new annotation spans nothing and carries no
        /// count or value until the caller assigns them.
        /// </summary>
        public Annotation ()
        {
            m_StartIndex = 0.0;
            m_StopIndex = 0.0;
            m_AnnoCount = 0;
            m_AnnoValue = 0;
        }
        public double StartIndex
        {
            get { return m_StartIndex; }
            set { m_StartIndex = value; }
        }
        public double StopIndex
        {
            get { return m_StopIndex; }
            set { m_StopIndex = value; }
        }
        public byte AnnoCount
        {
            get { return m_AnnoCount; }
            set { m_AnnoCount = value; }
        }
        public ulong AnnoValue
        {
            get { return m_AnnoValue; }
            set { m_AnnoValue = value; }
        }
        #endregion
    }
}
