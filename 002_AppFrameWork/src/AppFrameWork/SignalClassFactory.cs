/*
 * Chooses a reader object for a signal file from its extension and wraps signals with display data
 * for showing them. GetSignalObject returns null when the file does not exist. Otherwise it
 * upper-cases the trimmed path and tests the extensions in a fixed order, and the first match
 * builds the reader. Brivatra files are delegated to a container that produces the signal.
 * SignalElement pairs one ISignal with a title, caption, name and brush.
 */
using System;

namespace AppFrameWork
{
    /// <summary>
    /// 根据文件类型，返回相应的信号格式类
    /// </summary>
    public class SignalClassFactory
    {
        /// <summary>
        /// 根据文件名字，返回相应的信号类
        /// </summary>
        /// <param name="fileName">信号文件名字</param>
        /// <returns>信号类</returns>
        public ISignal GetSignalObject(string fileName)
        {
            // Existence is checked on the path as given, before trimming, so a missing file
            // returns null before any reader is built.
            if (!System.IO.File.Exists(fileName))
                return null;

            fileName = fileName.Trim();

            // This compound check must stay ahead of ".BIN", because "trace.wfm.bin" also ends
            // with ".BIN"; as ordered, "trace.wfm.bin" goes to RnSBinFormat and "trace.bin" to
            // AgilentBINFormat.
            if (fileName.ToUpper().EndsWith(".WFM.BIN"))
            {
                return new RnSBinFormat(fileName, false);
            }
            else if (fileName.ToUpper().EndsWith(".BIN"))
            {
                return new AgilentBINFormat(fileName, false);
            }
            else if (fileName.ToUpper().EndsWith(".WFM"))
            {
                return new BeltaraWfmFormat(fileName, false);
            }
            else if(fileName.ToUpper().EndsWith(".CSV"))
            {
                return new CsvWfmFormat(fileName);
            }
            else if(fileName.ToUpper().EndsWith(".ISF"))
            {
                return new BeltaraISFFormat(fileName, false);
            }
            else if (fileName.ToUpper().EndsWith(".HD5") || fileName.ToUpper().EndsWith(".H5"))
            {
                return new KeySightHD5Format(fileName, false);
            }
            else if (fileName.ToUpper().EndsWith(".BRIVATRA") || fileName.ToUpper().EndsWith(".brivatra"))
            {
                fileName = fileName.Trim();
                // Brivatra files are not returned directly; the container object picks the signal
                // type.
                BrivatraFileFormat brivatraFile = new BrivatraFileFormat(fileName);
                return brivatraFile.GetSignalObject();
            }
            else if (fileName.ToUpper().EndsWith(".GWFM"))
            {
                fileName = fileName.Trim();
                return new BRIVATRAWfm(fileName, false, false, 1e-06, 10d);
            }
            else
                return null;
        }
    }

    #region = Class Signal Element =
    /// <summary>
    /// The three strings start as empty strings, so they are non-null until a caller assigns null.
    /// </summary>
    public class SignalElement
    {
        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        public string Caption
        {
            get { return m_Caption; }
            set { m_Caption = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public System.Windows.Media.Brush ForeColor
        {
            // If the constructor could not set a brush, the field stays null and the cast returns
            // null.
            get { return (System.Windows.Media.Brush)m_ForeColor; }
            set { m_ForeColor = value; }
        }

        public ISignal Signal
        {
            get { return m_Signal; }
            set { m_Signal = value; }
        }

        public SignalElement(ISignal signal)
        {
            m_Title = "";
            m_Name = "";
            m_Caption = "";
            // The WPF brush is set in its own method: where WPF can't be loaded (Mono) the call
            // fails on its own and the element keeps no colour.
            try
            {
                SetDefaultForeColor();
            }
            catch (Exception)
            {
            }

            m_Signal = signal;
        }

        private void SetDefaultForeColor()
        {
            m_ForeColor = System.Windows.Media.Brushes.Violet;
        }

        private string                              m_Title;
        private string                              m_Caption;

        private string                              m_Name;

        /// <summary>
        /// Declared as object, so the field itself names no WPF type; only the property and
        /// SetDefaultForeColor touch Brush.
        /// </summary>
        private object                              m_ForeColor;    // System.Windows.Media.Brush

        private ISignal                             m_Signal;
    }
    #endregion
}
