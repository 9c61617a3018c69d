namespace AppFrameWork
{
    using System.Collections;

    /// <summary>
    /// Bus result element that also carries the descrambled value next to the raw 10-bit value.
    /// </summary>
    public class BusElementWithScrambler : BusElement, IBusElement
    {
        /// <summary>
        /// Constructor.
        /// Initialzes value, start stop index
        /// </summary>
        /// <param name="stIndex"></param>
        /// <param name="spIndex"></param>
        /// <param name="i10BitValue"></param>
        /// <param name="deScramValue"></param>
        /// <param name="color"></param>
        public BusElementWithScrambler(double stIndex, double spIndex, int i10BitValue, int deScramValue, byte color)
        {
            // The 10-bit value is stored but is not part of the result table; only the descrambled
            // value is.
            Initialze(stIndex, spIndex, "", i10BitValue, deScramValue, true, color);
        }

        /// <summary>
        /// Constructor.
        /// Initialzes value, start stop index
        /// </summary>
        /// <param name="stIndex"></param>
        /// <param name="spIndex"></param>
        /// <param name="i10BitValue"></param>
        /// <param name="deScramValue"></param>
        public BusElementWithScrambler(double stIndex, double spIndex, int i10BitValue, int deScramValue)
        {
            // Same as above with color index 0.
            Initialze(stIndex, spIndex, "", i10BitValue, deScramValue, true, 0);
        }
        /// <summary>
        /// Lets the caller set the direction flag; the color index is always 0 here.
        /// </summary>
        public BusElementWithScrambler(double stIndex, double spIndex, int i10BitValue, bool isRightDir, int deScramValue)
        {
            Initialze(stIndex, spIndex, "", i10BitValue, deScramValue, isRightDir, 0);
        }

        /// <summary>
        /// initialzes the parameters.
        /// </summary>
        /// <param name="stIndex"></param>
        /// <param name="spIndex"></param>
        /// <param name="strData"></param>
        /// <param name="i10BitValue"></param>
        /// <param name="deScrambledValue"></param>
        /// <param name="IsRight"></param>
        /// <param name="color"></param>
        public void Initialze(double stIndex, double spIndex, string strData, int i10BitValue, int deScrambledValue, bool IsRight, byte color)
        {
            m_Data = strData;
            m_StartIndex = stIndex;
            m_StopIndex = spIndex;
            m_IsRightDirected = IsRight;
            m_ColorIndex = color;
            m_10BitValue = i10BitValue;
            m_DeScrambledValue = deScrambledValue;
        }

        /// <summary>
        /// DEscrambler specific data need to be saved
        /// </summary>
        /// <returns></returns>
        public override ArrayList GetResultTableArray()
        {
            ArrayList arrList = new ArrayList();
            arrList.Add(m_StartIndex);
            arrList.Add(m_StopIndex);
            arrList.Add(Data);
            arrList.Add(IsRightDirected);
            arrList.Add(ColorIndex);
            arrList.Add(m_DeScrambledValue);
            return arrList;
        }
    }
}
