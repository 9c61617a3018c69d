using System;
using System.Collections.Generic;
using System.IO;

namespace AppFrameWork
{
    /// <summary>
    /// A waveform file of any supported scope format: GetSignalObject tries the format readers
    /// in turn (each told it is called from here, so a wrong format fails quietly) and returns
    /// the first that accepts the file.
    /// </summary>
    public class BrivatraFileFormat
    {
        string m_FileName;

        public BrivatraFileFormat(string fileName)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException("File Not Found", fileName);
            m_FileName = fileName.Trim();
        }

        /// <summary>
        /// The signal of the file; null when no reader accepts it.
        /// </summary>
        public ISignal GetSignalObject()
        {
            List<Func<string, ISignal>> readers = new List<Func<string, ISignal>>()
            {
                f => new AgilentBINFormat(f, true),
                f => new BeltaraWfmFormat(f, true),
                f => new BeltaraISFFormat(f, true),
                f => new TalterioTrcFormat(f, true),
                f => new RnSBinFormat(f, true),
                f => new KeySightHD5Format(f, true),
                f => new BRIVATRAWfm(f, true),
            };
            foreach (Func<string, ISignal> reader in readers)
            {
                try
                {
                    ISignal signal = reader(m_FileName);
                    if (signal != null)
                        return signal;
                }
                catch (Exception)
                {
                }
            }
            if (m_FileName.ToUpper().EndsWith(".CSV"))
                return new CsvWfmFormat(m_FileName);
            return null;
        }
    }
}
