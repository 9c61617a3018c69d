/*
 * Holds one marker's kind, its slot, the associated signal name and the measured value, as plain
 * get/set properties with no checks. Nothing links the kind to the slot, so a FREQUENCY marker can
 * be given T1.
 */
namespace AppFrameWork
{
    public class Marker
    {
        private MarkerType m_MarkerType;
        private MarkerPair m_MarkerPair;
        /// <summary>
        /// Name of the signal the marker is attached to, stored as given.
        /// </summary>
        private string m_AssociatedSignal; //could be abbreviated as CA
        /// <summary>
        /// Measured value kept as text, with no unit or number format enforced.
        /// </summary>
        private string m_Measurement; //Measured quantity

        public MarkerType MarkerType
        {
            get { return m_MarkerType; }
            set { m_MarkerType = value; }
        }

        public MarkerPair MarkerPair
        {
            get { return m_MarkerPair; }
            set { m_MarkerPair = value; }
        }

        public string AssociatedSignal
        {
            get { return m_AssociatedSignal; }
            set { m_AssociatedSignal = value; }
        }

        public string Measurement
        {
            get { return m_Measurement; }
            set { m_Measurement = value; }
        }
    }

}
