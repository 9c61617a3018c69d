/*
 * Groups a title with a list of SignalElement entries. The constructor starts with an empty list
 * and an empty title, but both setters accept any value, including null.
 */
using System.Collections.Generic;

namespace AppFrameWork
{
    #region = 信号信息类 =
    public class SignalInfo
    {
        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        public List<SignalElement> Signals
        {
            get { return m_Signals; }
            set { m_Signals = value; }
        }

        public SignalInfo()
        {
            m_Signals = new List<SignalElement>();
            m_Title = "";
        }

        private List<SignalElement>                 m_Signals;
        private string                              m_Title;
    }
    #endregion
}
