/*
 * Caches a waveform's samples in one file per channel and exports them to three fixed binary
 * layouts. WaveformInfo holds the waveform's metadata and writes it as a JSON header wrapped in
 * start and end markers. BRIVATRASignal loads a raw waveform through a framework signal object and
 * writes that header to ScopeBasePath\Waveform\<name>\<name>Data.grlbin. It then appends the first
 * RecordLength samples as 8-byte doubles. Each load puts a new GUID in both the header and
 * CurrUniqueID, so RefreshWaveform and LoadFrom re-read only when the file's ID differs from the
 * one this object last saw. The SaveAs exporters need Signal and WaveInfo to have been filled by
 * an earlier load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using AppFrameWork;

namespace FenvoDex
{
    /// <summary>
    /// Store Waveform information
    /// </summary>
    public class WaveformInfo
    {
        /// <summary>
        /// Default ID. GetCacheID also returns "NoID" when the cache file does not exist.
        /// </summary>
        public string UniqueID = "NoID";
        /// <summary>
        /// Set from the full DataChunkBuffer length, which can differ from RecordLength. Only
        /// RecordLength samples are ever cached or exported.
        /// </summary>
        public Int64 Length = 0;
        /// <summary>
        /// Offset and Range are filled by LoadSignalFromFile from the signal's high and low values.
        /// The TRC export adds Offset to every sample before scaling.
        /// </summary>
        public double Offset = 0;
        public double Range = 0;
        /// <summary>
        /// Holds the loader's SampleRate value. The exports use it as the step between samples; for
        /// example, the Keysight export builds time i * Interval.
        /// </summary>
        public double Interval = 0;
        /// <summary>
        /// Number of samples cached, exported and read back. LoadFrom sizes its byte buffer as
        /// RecordLength * 8.
        /// </summary>
        public Int64 RecordLength = 0;
        public double TriggerTime = 0;
        /// <summary>
        /// RefreshWaveform passes this path back to LoadSignalFromFile to re-read the raw file.
        /// </summary>
        public String RawWaveformFile = "";
        /// <summary>
        /// Set by LoadFromJsonFileFormat to the number of characters up to and including the end
        /// marker. LoadFrom seeks to it to reach the first sample.
        /// </summary>
        public int iWaveStartIndex = 0;
        /// <summary>
        /// Save Waveform information to json format
        /// </summary>
        public void SaveToJsonFileFormat(String strFile)
        {
            // new StreamWriter(path) creates or truncates the file, so the header must be written
            // before any samples are appended. An exception in Serialize leaves the file empty.
            StreamWriter sw = null;
            try
            {

                sw = new StreamWriter(strFile);
                String strJson = JSONSerializer.Serialize(this);
                // The markers let LoadFromJsonFileFormat find where the JSON ends and the binary
                // samples begin. No newline follows the end marker, so the samples start right
                // after it.
                sw.Write("<StartOfWaveInfo>" + JSONSerializer.Serialize(this) + "<EndOfWaveInfo>");
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                }
            }
        }
        /// <summary>
        /// Returns a new object parsed from the file's header. It also leaves the character count
        /// of that header in both this instance and the returned one.
        /// </summary>
        public WaveformInfo LoadFromJsonFileFormat(String strFile)
        {

            StreamReader sr = null;
            WaveformInfo oWaveInfo = new WaveformInfo();
            try
            {
                sr = new StreamReader(strFile);
                
                char[] cTemp = new char[1];
                String str = "";
                // Counts every character read, including both markers.
                iWaveStartIndex = 0;
                // Reads one character at a time so the reader stops exactly at the end marker. If
                // the marker never appears, the whole file is read and the start marker is never
                // stripped.
                while (sr.Peek() != -1)
                {
                    sr.Read(cTemp, 0, 1);
                    iWaveStartIndex++;
                    str += cTemp[0].ToString();
                    // Example: a 300-character header "<StartOfWaveInfo>{...}<EndOfWaveInfo>"
                    // leaves iWaveStartIndex at 300. That equals the byte offset of the first
                    // sample as long as every header character is written as a single byte.
                    if (str.EndsWith("<EndOfWaveInfo>"))
                    {
                        str = str.Replace("<EndOfWaveInfo>", "").Replace("<StartOfWaveInfo>", "");
                        break;
                    }
                }
                // Deserializes to the runtime type of the instance called on. If the cast gives
                // null, the next line throws.
                oWaveInfo = JSONSerializer.Deserialize(this.GetType(), str) as WaveformInfo;
                // Copies the count onto the returned object because callers ask that object, not
                // this one, through GetWaveformStartIndex.
                oWaveInfo.iWaveStartIndex = iWaveStartIndex;

            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                    sr.Dispose();
                }
            }

            return oWaveInfo;

        }

        /// <summary>
        /// Stays 0 until LoadFromJsonFileFormat has set it on this instance.
        /// </summary>
        public int GetWaveformStartIndex()
        {
            return iWaveStartIndex;
        }
    }
    /// <summary>
    /// Store signal info for Base Framework. Includes storing into memory and saving into file.
    /// </summary>
    public class BRIVATRASignal
    {
        #region MemberVariable
        /// <summary>
        /// Replaced by each raw load and by LoadFrom. The exporters read RecordLength, Offset and
        /// Interval from it.
        /// </summary>
        public WaveformInfo WaveInfo = new WaveformInfo();
        /// <summary>
        /// Names both the cache subfolder and the cache file. A name containing "Memory" makes
        /// RefreshWaveform read the samples back from the cache instead of the raw file.
        /// </summary>
        public string ChannelName;
        /// <summary>
        /// Starts as "None", which differs from GetCacheID's "NoID". So an object that has never
        /// loaded never matches, even when no cache file exists.
        /// </summary>
        string CurrUniqueID = "None";
        private String Identifier = "";
        /// <summary>
        /// Identifier is appended directly to the fixed root, so the name set by SetIdentifier
        /// becomes the last folder of every cache path.
        /// </summary>
        private String ScopeBasePath
        {
            get { return @"C:\BRIVATRA\MeasLib\" + Identifier; }
        }
        /// <summary>
        /// After a raw load this is the same array object as the signal's DataChunkBuffer. After
        /// LoadFrom it is a new array filled from the cache file.
        /// </summary>
        private double[] Signal;
        /// <summary>
        /// Chooses 16-bit (true) or 8-bit (false) samples in the TRC export.
        /// </summary>
        private bool _HighPrecision = false;
        /// <summary>
        /// Set by LoadSignalFromFile and cleared by ClearSignal. LoadFrom leaves it unchanged.
        /// </summary>
        private AppFrameWork.BaseSignal oBaseSignal;
        #endregion
        #region Properties
        public AppFrameWork.BaseSignal GetSignalObject()
        {
            return oBaseSignal;
        }
        public Boolean HighPrecision
        {
            get { return _HighPrecision; }
            set { _HighPrecision = value; }
        }
        #endregion
        #region Method
        public void SetIdentifier(String strName)
        {
            Identifier = strName;
        }
        /// <summary>
        /// return waveform's unique ID
        /// </summary>
        /// <returns></returns>
        public String GetCurrUniqueID()
        {
            return CurrUniqueID;
        }
        /// <summary>
        /// Return signals in the form of double array
        /// </summary>
        /// <returns></returns>
        public double[] GetSignals()
        {
            return Signal;
        }
        /// <summary>
        /// Return Directory Path where waveform will be saved to and read from.
        /// </summary>
        /// <returns></returns>
        public string GetSignalCachePath()
        {
            return ScopeBasePath;
        }
        /// <summary>
        /// Example: Identifier "X" and ChannelName "CH1" give
        /// C:\BRIVATRA\MeasLib\X\Waveform\CH1\CH1Data.grlbin.
        /// </summary>
        public string GetCacheWaveformPath()
        {
            
            return ScopeBasePath  + @"\Waveform\" + ChannelName + @"\" + ChannelName + @"Data.grlbin";
            
        }
        /// <summary>
        /// Same layout keyed by a buffer name, so SaveAs and LoadFrom can keep named copies next to
        /// the channel caches.
        /// </summary>
        public string GetCacheWaveformPath(string strBufferName)
        {

            return ScopeBasePath + @"\Waveform\" + strBufferName + @"\" + strBufferName + @"Data.grlbin";
        }
        /// <summary>
        /// read specificed waveform file to Base Framework's Memory structure, return 0 if success
        /// </summary>
        /// <param name="strWaveformFile">File to be read</param>
        public int LoadSignalFromFile(String strWaveformFile)
        {
            // Returns 0 once the cache file is written, or -1 after showing a message. Every
            // exception inside, including the one raised when the file cannot be parsed, ends in
            // the outer catch.
            try
            {
                BrivatraFileFormat oBrivatraFilFormat = null;
                AppFrameWork.BaseSignal signalObject = null;

                try
                {
                    oBrivatraFilFormat = new BrivatraFileFormat(strWaveformFile);

                    // The as cast yields null for any other type. ReadWaveform then throws, and
                    // the method returns -1.
                    signalObject = oBrivatraFilFormat.GetSignalObject() as AppFrameWork.BaseSignal;

                }
                catch (System.Exception ex)
                {
                    throw new AppFrameWork.AppFrameworkException(strWaveformFile + " cannot be laoded\n");
                }
                oBaseSignal = signalObject;
                // ReadWaveform must run before DataChunkBuffer, the high and low values and
                // RecordLength are read below.
                oBaseSignal.ReadWaveform();
                // A new GUID on every load, even for the same file, changes the cache ID. Any
                // other object using this cache path then sees a mismatch and reloads.
                String strUniqueID = System.Guid.NewGuid().ToString();
                CurrUniqueID = strUniqueID;

                // The folder must exist before the header is written. CreateDirectory also creates
                // any missing parent folders.
                if (!Directory.Exists(ScopeBasePath + @"\Waveform\" + ChannelName))
                {
                    Directory.CreateDirectory(ScopeBasePath + @"\Waveform\" + ChannelName);
                }


                WaveformInfo oWaveInfo = new WaveformInfo();
                oWaveInfo.UniqueID = strUniqueID;
                oWaveInfo.Length = oBaseSignal.DataChunkBuffer.Length;
                // Example: HighValue 3 and LowValue -1 give Offset 1 and Range (3 - -1) * 1.2 =
                // 4.8.
                oWaveInfo.Offset = (oBaseSignal.HighValue + oBaseSignal.LowValue) / 2;
                oWaveInfo.Range = (oBaseSignal.HighValue - oBaseSignal.LowValue) * 1.2;
                oWaveInfo.Interval = oBaseSignal.SampleRate;
                oWaveInfo.RecordLength = oBaseSignal.RecordLength;
                oWaveInfo.TriggerTime = oBaseSignal.TriggerPosition;
                oWaveInfo.RawWaveformFile = strWaveformFile;
                // Writing the header first truncates any old cache. The append below depends on
                // this order.
                oWaveInfo.SaveToJsonFileFormat(GetCacheWaveformPath(ChannelName));

                // WaveInfo is replaced only after the header write succeeds. CurrUniqueID has
                // already changed by this point, even if a later step fails.
                WaveInfo = oWaveInfo;

                

                FileStream oFileStream = null;
                BinaryWriter oBinaryWriter = null;

                try
                {
                    // Append mode places the samples right after the header just written.
                    oFileStream = new FileStream(GetCacheWaveformPath(ChannelName), FileMode.Append);
                    oBinaryWriter = new BinaryWriter(oFileStream);
                    
                    Signal = oBaseSignal.DataChunkBuffer;
                    // Writes the first RecordLength samples as 8 bytes each, in host byte order.
                    // Take stops early if the buffer is shorter. Example: 1000 samples add 8000
                    // bytes after the header.
                    oBinaryWriter.Write(Signal.Take((int)oWaveInfo.RecordLength).SelectMany(value => BitConverter.GetBytes(value)).ToArray());

                    

                }
                finally
                {
                    if (oBinaryWriter != null)
                    {
                        oBinaryWriter.Close();
                        oBinaryWriter.Dispose();
                    }
                    if (oFileStream != null)
                    {
                        oFileStream.Close();
                        oFileStream.Dispose();
                    }


                }
            }
            catch (Exception ex)
            {
                // Only a fixed message reaches the user, and the caller gets just -1.
                FWAppObj.ShowMessage("Unable to read waveform file " + strWaveformFile, "Read Waveform", "OK");
                return -1;
            }
            finally
            {
                

            }
            return 0;

        }
        /// <summary>
        /// Uses BrivatraFileFormat only when strFormat is null or empty. Otherwise, "KSDPOffline"
        /// selects KSDPWaveformFormat. Any other format leaves signalObject null, and the call ends
        /// in the catch with -1.
        /// </summary>
        public int LoadSignalFromFile(String strWaveformFile,String strFormat)
        {
            try
            {
                BrivatraFileFormat oBrivatraFilFormat = null;
                AppFrameWork.BaseSignal signalObject = null;

                try
                {
                    // A raw file is parsed here only when no format is named. Parsing errors are
                    // turned into the framework exception, which the outer catch converts to -1.
                    if (String.IsNullOrEmpty(strFormat))
                    {
                        oBrivatraFilFormat = new BrivatraFileFormat(strWaveformFile);

                        signalObject = oBrivatraFilFormat.GetSignalObject() as AppFrameWork.BaseSignal;
                    }


                }
                catch (System.Exception ex)
                {
                    throw new AppFrameWork.AppFrameworkException(strWaveformFile + " cannot be laoded\n");
                }
                if (signalObject == null)
                {
                    // The comparison is case-sensitive, so "ksdpoffline" leaves signalObject null.
                    if (strFormat == "KSDPOffline")
                    {
                        signalObject = new KSDPWaveformFormat(strWaveformFile, false);
                    }
                }
                // From here on, the steps match the single-argument overload: new GUID, header
                // written first, then samples appended.
                oBaseSignal = signalObject;
                oBaseSignal.ReadWaveform();
                String strUniqueID = System.Guid.NewGuid().ToString();
                CurrUniqueID = strUniqueID;

                if (!Directory.Exists(ScopeBasePath + @"\Waveform\" + ChannelName))
                {
                    Directory.CreateDirectory(ScopeBasePath + @"\Waveform\" + ChannelName);
                }


                WaveformInfo oWaveInfo = new WaveformInfo();
                oWaveInfo.UniqueID = strUniqueID;
                oWaveInfo.Length = oBaseSignal.DataChunkBuffer.Length;
                oWaveInfo.Offset = (oBaseSignal.HighValue + oBaseSignal.LowValue) / 2;
                oWaveInfo.Range = (oBaseSignal.HighValue - oBaseSignal.LowValue) * 1.2;
                oWaveInfo.Interval = oBaseSignal.SampleRate;
                oWaveInfo.RecordLength = oBaseSignal.RecordLength;
                oWaveInfo.TriggerTime = oBaseSignal.TriggerPosition;
                oWaveInfo.RawWaveformFile = strWaveformFile;
                oWaveInfo.SaveToJsonFileFormat(GetCacheWaveformPath(ChannelName));

                WaveInfo = oWaveInfo;



                FileStream oFileStream = null;
                BinaryWriter oBinaryWriter = null;

                try
                {
                    oFileStream = new FileStream(GetCacheWaveformPath(ChannelName), FileMode.Append);
                    oBinaryWriter = new BinaryWriter(oFileStream);

                    Signal = oBaseSignal.DataChunkBuffer;
                    oBinaryWriter.Write(Signal.Take((int)oWaveInfo.RecordLength).SelectMany(value => BitConverter.GetBytes(value)).ToArray());



                }
                finally
                {
                    if (oBinaryWriter != null)
                    {
                        oBinaryWriter.Close();
                        oBinaryWriter.Dispose();
                    }
                    if (oFileStream != null)
                    {
                        oFileStream.Close();
                        oFileStream.Dispose();
                    }


                }
            }
            catch (Exception ex)
            {
                FWAppObj.ShowMessage("Unable to read waveform file " + strWaveformFile, "Read Waveform", "OK");
                return -1;
            }
            finally
            {


            }
            return 0;

        }
        /// <summary>
        /// Save the waveform in specified format
        /// </summary>
        /// <param name="strFormat">file format name</param>
        /// <param name="strFileName">file path</param>
        /// <returns></returns>
        public String SaveAs(String strFormat, String strFileName)
        {
            // ToUpper makes the format case-insensitive. A null format throws here and is not
            // caught. Note that "TRC" also produces a .bin file, and an unknown format writes
            // nothing.
            if (strFormat.ToUpper() == "BIN")
            {
                return SaveAsKeysightBinFormat(strFileName);
            }
            else if (strFormat.ToUpper() == "TRC")
            {
                return SaveAsTalterioTrcFormat(strFileName);
            }
            else if (strFormat.ToUpper() == "WFM")
            {
                return SaveAsBeltaraWfmFormat(strFileName);
            }
            return "File not created";
        }

        /// <summary>
        /// Returns exactly bufferLength characters, copying at most that many from input and
        /// leaving the rest as '\0'. Example: "WAVEDESC" with 16 gives 8 letters and 8 nulls.
        /// BinaryWriter writes each ASCII character as one byte, so the field is 16 bytes.
        /// </summary>
        private char[] ToFixedCharBuffer(string input, int bufferLength = 16)
        {
            char[] charReturn = new char[bufferLength];
            input.CopyTo(0, charReturn, 0, Math.Min(input.Length, bufferLength));
            return charReturn;
        }
        /// <summary>
        /// Save BRIVATRASignal class as waveform format talterio/trc (with .bin extension).
        /// </summary>
        /// <param name="strFileName">New file name of the waveform to be saved</param>
        /// <returns></returns>
        public String SaveAsTalterioTrcFormat(String strFileName)
        {

            // A bare file name goes under the app data Waveform folder, with ".bin" added if
            // missing. A path containing a separator is used unchanged, without adding an
            // extension.
            String strFilePath = strFileName;
            if (!strFileName.Contains("\\") && !strFileName.Contains("/"))
            {
                strFilePath = FWAppObj.GetAppAppDataPath() + @"\Waveform\" + (strFileName);
                if (!strFilePath.ToUpper().EndsWith(".BIN"))
                {
                    strFilePath = strFilePath + ".bin";
                }
            }
            string strFileDir = Path.GetDirectoryName(strFilePath);
            if (!Directory.Exists(strFileDir))
                Directory.CreateDirectory(strFileDir);

            // Sample width in bits. It also sets the full-scale count 2^bits used for the gain.
            UInt16 dataPrecesion = HighPrecision ? (ushort)16 : (ushort)8;
            string talterioTRCFormat = "TALTERIO_2_3";
            string scopeType = "TALTERIO" + "SDA" + "816Zi";
            float vertOffset = (float)WaveInfo.Offset;
            // Max and Min scan the whole Signal array, not just RecordLength samples. An empty
            // array throws InvalidOperationException, which this method does not catch.
            float waveformMax = (float)Signal.Max() + vertOffset;
            float waveformMin = (float)Signal.Min() + vertOffset;
            float waveformVpp = waveformMax - waveformMin;
            float resolutionSlop = (float)Math.Pow(2, dataPrecesion);
            // Example: 8 bits, max 2, min -1, offset 0 give maxRange 2.2 and vertGain 4.4 / 256 =
            // 0.0171875. Since maxRange is 1.1 times the largest magnitude, scaled codes stay
            // within about ±128 / 1.1 ≈ ±116 (8-bit) or ±29789 (16-bit). A signal that is all zero
            // gives a zero gain.
            float maxRange = Math.Max(Math.Abs(waveformMax), Math.Abs(waveformMin)) * 1.1f;
            float vertGain = (maxRange * 2) / resolutionSlop;

            int chuckSize = 512000;
            int totalrecord = (int)WaveInfo.RecordLength;
            using (Stream oStream = File.Open(strFilePath, System.IO.FileMode.Create))
            {
                using (BinaryWriter bwriter = new BinaryWriter(oStream))
                {
                    // 1 for 16-bit data. The bytes per sample are isDefaultFormat + 1.
                    UInt16 isDefaultFormat = (dataPrecesion == 16) ? (ushort)1 : (ushort)0;
                    //Write file header
                    //TEMPLATE: TALTERIO_2_3
                    int totalSampleSize = 346 + totalrecord * (isDefaultFormat + 1);


                    // Length prefix: 346 header bytes plus the data bytes. Example: 1000 8-bit
                    // samples give "#9000001346".
                    bwriter.Write(System.Text.Encoding.ASCII.GetBytes("#9" + totalSampleSize.ToString("D9")));

                    bwriter.Write(ToFixedCharBuffer("WAVEDESC", 16));

                    bwriter.Write(ToFixedCharBuffer(talterioTRCFormat, 16));
                    bwriter.Write(isDefaultFormat);
                    // The byte-order flag follows the host, which matches the BitConverter bytes
                    // used for the 16-bit samples.
                    if (BitConverter.IsLittleEndian)
                    {
                        bwriter.Write((ushort)1);
                    }
                    else
                    {
                        bwriter.Write((ushort)0);
                    }

                    // The same 346 that the length prefix counts for the header.
                    bwriter.Write((Int32)346);
                    bwriter.Write((Int32)0);
                    bwriter.Write((Int32)0);
                    bwriter.Write((Int32)0);
                    bwriter.Write((Int32)0);
                    bwriter.Write((Int32)0);
                    // Data byte count, matching the sample array written after the header.
                    bwriter.Write((Int32)(totalrecord * (isDefaultFormat + 1)));
                    bwriter.Write((Int32)0);
                    bwriter.Write((Int32)0);
                    bwriter.Write((Int32)0);
                    bwriter.Write(ToFixedCharBuffer(scopeType, 16));
                    bwriter.Write((Int32)12345);
                    bwriter.Write(ToFixedCharBuffer("", 16));
                    // Writes RecordLength twice, then 10% of it truncated, then 0, then the last
                    // index. Example: 1000 gives 1000, 1000, 100, 0, 999.
                    bwriter.Write((Int32)totalrecord);
                    bwriter.Write((Int32)totalrecord);
                    bwriter.Write((Int32)(totalrecord*0.1));
                    bwriter.Write((Int32)0);
                    bwriter.Write((Int32)(totalrecord-1));
                    bwriter.Write((Int32)0);

                    bwriter.Write((Int32)1);
                    bwriter.Write((Int32)0);
                    bwriter.Write((Int32)1);
                    bwriter.Write((Int32)1);
                    bwriter.Write((Int16)(0));     //yMin
                    bwriter.Write((Int16)(0));  //yMax
                    // These two values define the scaling used below, code = (s + vertOffset) /
                    // vertGain. Inverting it gives s = code * vertGain - vertOffset.
                    bwriter.Write(vertGain);
                    bwriter.Write(vertOffset);

                    float scopeVertOffset = resolutionSlop / 2 - 1;
                    // Half-scale bounds: 127 and -128 for 8 bits, 32767 and -32768 for 16 bits.
                    bwriter.Write(((float)(resolutionSlop / 2 - 1)));
                    bwriter.Write((float)(-(resolutionSlop / 2)));

                    bwriter.Write(dataPrecesion);
                    bwriter.Write((Int16)1);

                    bwriter.Write((float)(WaveInfo.Interval));
                    // Both fields get -(RecordLength * Interval / 2). Example: 1000 samples at
                    // 1e-9 give -5e-7.
                    bwriter.Write(-((double)WaveInfo.RecordLength * WaveInfo.Interval / 2));
                    bwriter.Write(-((double)WaveInfo.RecordLength * WaveInfo.Interval / 2));

                    // "V" and "S" padded to 48 bytes each.
                    bwriter.Write(ToFixedCharBuffer("V", 48));
                    bwriter.Write(ToFixedCharBuffer("S", 48));

                    bwriter.Write((float)7.48759109260003E-13);
                    bwriter.Write((double)1.0);
                    //Vertical Coupling
                    bwriter.Write((sbyte)1);
                    //ProbeAtt
                    bwriter.Write((sbyte)1);
                    bwriter.Write((sbyte)1);
                    bwriter.Write((sbyte)1);
                    bwriter.Write((short)2018);
                    bwriter.Write((Int16)0);
                    bwriter.Write((float)0);
                    bwriter.Write((UInt16)0);
                    bwriter.Write((UInt16)0);
                    bwriter.Write((UInt16)0);
                    bwriter.Write((Int16)1);

                    bwriter.Write((UInt16)12);
                    bwriter.Write((UInt16)0);
                    bwriter.Write((float)1.34473);

                    bwriter.Write((UInt16)15);
                    bwriter.Write((UInt16)0);
                    bwriter.Write((float)1.34473);

                    bwriter.Write((float)(0));
                    bwriter.Write((UInt16)(0));


                    //Write Chunk of data
                    for (int i = 0; i <= totalrecord / chuckSize; i++)
                    {
                        // The loop runs totalrecord / 512000 + 1 times. Full chunks come first,
                        // and the last pass writes the remainder or nothing. Example: 1,100,000
                        // records give two 512,000 chunks and then 76,000; exactly 1,024,000
                        // leaves the last block null, so that pass is skipped.
                        IEnumerable<double> SignalBlock = null;
                        if (i == totalrecord / chuckSize)
                        {
                            if (totalrecord % chuckSize != 0)
                            {
                                SignalBlock = Signal.Skip(i * chuckSize).Take(totalrecord % chuckSize);
                            }
                        }
                        else
                        {
                            SignalBlock = Signal.Skip(i * chuckSize).Take(chuckSize);
                        }
                        if (SignalBlock == null)
                            continue;
                        // Converts each sample to a count using the header's vertOffset and
                        // vertGain.
                        SignalBlock = SignalBlock.Select(s => (s + vertOffset) / vertGain);
                        if (HighPrecision)
                        {
                            // 16-bit path: two bytes per sample in host byte order.
                            bwriter.Write(SignalBlock.Select(s => (Int16)Math.Round(s)).SelectMany(f => BitConverter.GetBytes(f)).ToArray());
                        }
                        else
                        {
                            // Rounding to SByte and then reinterpreting as Byte stores negative
                            // codes in two's complement; for example, -1 becomes 0xFF.
                            bwriter.Write(SignalBlock.Select(s => (Byte)(SByte)Math.Round(s)).ToArray());
                        }
                    }



                }

            }

            // The resolved path, which may differ from the name the caller passed in.
            return strFilePath;
        }
        /// <summary>
        /// Save BRIVATRASignal class as waveform format Keysight (with .bin extension).
        /// </summary>
        /// <param name="strFileName">New file name of the waveform to be saved</param>
        /// <returns></returns>
        public String SaveAsKeysightBinFormat(String strFileName)
        {
            // Same name-to-path rule as the TRC export.
            String strFilePath = strFileName;
            if (!strFileName.Contains("\\") && !strFileName.Contains("/"))
            {
                strFilePath = FWAppObj.GetAppAppDataPath() + @"\Waveform\" + (strFileName);
                if (!strFilePath.ToUpper().EndsWith(".BIN"))
                {
                    strFilePath = strFilePath + ".bin";
                }
            }
            string strFileDir = Path.GetDirectoryName(strFilePath);
            if (!Directory.Exists(strFileDir))
                Directory.CreateDirectory(strFileDir);




            //create stream for reading of store setting
            Stream oStreamOut = File.Open(strFilePath, System.IO.FileMode.Create);
            // The file is opened before the try, so a failure to open it reaches the caller
            // unwrapped.
            BinaryWriter oBinaryWriter = new BinaryWriter(oStreamOut);

            try
            {
                // Reading Signal[1] means a signal with fewer than two samples fails, and the
                // catch below raises the framework exception.
                double dVoltDev = Signal[1] - Signal[0];
                double dYOffset = WaveInfo.Offset;
                double dXDelta = WaveInfo.Interval;
                double dXOffset = 0;
                Int64 lWaveSize = 0;
                int dYGainDPO7KAndDSA70K = 0;
                int dYGain = 0;
                Boolean bIsDPO7KAndDSA70KDigital = false;

                String strPowerLine = "";
                //get all data

                lWaveSize = WaveInfo.RecordLength * 4;

                // Copies RecordLength samples as 4-byte floats. A RecordLength larger than Signal
                // fails with the same wrapped exception.
                List<float> data = new List<float>();
                List<double> time = new List<double>();
                int nSample = 0;
                for (int i = 0; i < lWaveSize / 4; i++)
                {
                    data.Add((float)Signal[i]);
                    time.Add(dXOffset + (i * dXDelta));
                }

                // File Header
                oBinaryWriter.Write(new char[2] { 'A', 'G' });
                oBinaryWriter.Write(new char[2] { '1', '0' });

                // 4B	File size  (Header + data size)
                int fileDataSize = data.Count * 4 + 160 + 4;
                // 164 equals every byte written before the samples: 12 here, 140 (the 0x8c written
                // next) and 12 after the text fields. So this field equals the final file length.
                // Example: 1000 samples give 4164.
                oBinaryWriter.Write((Int32)fileDataSize);

                // 4B	Waveform count
                oBinaryWriter.Write((Int32)1);

                // 4B  Waveform header size
                oBinaryWriter.Write((Int32)0x8c);

                oBinaryWriter.Write((Int32)1);
                oBinaryWriter.Write((Int32)1);
                // 4B	Updated number of points
                oBinaryWriter.Write((UInt32)data.Count);
                oBinaryWriter.Write((UInt32)1);
                // Interval scaled by 1000 and stored as a float.
                oBinaryWriter.Write((float)(dXDelta * 1000));
                oBinaryWriter.Write((double)0);
                oBinaryWriter.Write(dXDelta);
                oBinaryWriter.Write(dXOffset);
                oBinaryWriter.Write((Int32)2);
                oBinaryWriter.Write((Int32)1);

                // Fixed-width text fields of 16, 16, 24 and 16 bytes. Each character is written as
                // one byte because all are ASCII or '\0'.
                oBinaryWriter.Write("27 JUL 2017\0\0\0\0\0".ToCharArray());

                oBinaryWriter.Write("01:00:00:00\0\0\0\0\0".ToCharArray());
                oBinaryWriter.Write("DSOX96200Q:MY52460103\0\0\0".ToCharArray());

                oBinaryWriter.Write("Channel 1\0\0\0\0\0\0\0".ToCharArray());

                oBinaryWriter.Write((double)0);
                oBinaryWriter.Write((Int32)0);
                oBinaryWriter.Write((Int32)12);
                oBinaryWriter.Write((Int16)1);
                oBinaryWriter.Write((Int16)4);
                // Data byte count, four bytes per float.
                oBinaryWriter.Write(data.Count * 4);

                int batch_size = 512000;
                // Same chunking as the TRC export: full 512,000-sample blocks, then the remainder
                // if any.
                for (int i = 0; i <= data.Count / batch_size; i++)
                {
                    float[] block = null;
                    if (i == data.Count / batch_size)
                    {
                        if (data.Count % batch_size != 0)
                        {
                            block = data.Skip(i * batch_size).Take(data.Count % batch_size).ToArray();
                        }
                    }
                    else
                    {
                        block = data.Skip(i * batch_size).Take(batch_size).ToArray();
                    }
                    if (block == null)
                        continue;
                    oBinaryWriter.Write(block.SelectMany(f => BitConverter.GetBytes(f)).ToArray());
                }

                oBinaryWriter.Close();
                oBinaryWriter.Dispose();
                oStreamOut.Close();
                oStreamOut.Dispose();

                return strFilePath;
            }
            catch (Exception ex)
            {
                // Any failure in the try is replaced by this fixed message. The file may be left
                // partly written.
                throw new AppFrameworkException("\nError found in Reading Waveform.");
                
            }
            finally
            {
                if (oBinaryWriter != null)
                {
                    oBinaryWriter.Close();
                    oBinaryWriter.Dispose();
                }
                if (oStreamOut != null)
                {
                    oStreamOut.Close();
                    oStreamOut.Dispose();
                }
            }
        }
        /// <summary>
        /// Save BRIVATRASignal class as waveform format Beltara (with .wfm extension).
        /// </summary>
        /// <param name="strFileName">New file name of the waveform to be saved</param>
        /// <returns></returns>
        public String SaveAsBeltaraWfmFormat(String strFileName)
        {
            // A bare file name goes under the app data Waveform folder, with ".wfm" added if
            // missing.
            String strFilePath = strFileName;
            if (!strFileName.Contains("\\") && !strFileName.Contains("/"))
            {
                strFilePath = FWAppObj.GetAppAppDataPath() + @"\Waveform\" + (strFileName);
                if (!strFilePath.ToUpper().EndsWith(".WFM"))
                {
                    strFilePath = strFilePath + ".wfm";
                }
            }
            string strFileDir = Path.GetDirectoryName(strFilePath);
            if (!Directory.Exists(strFileDir))
                Directory.CreateDirectory(strFileDir);

            //create stream for reading of store setting
            Stream oStreamOut = File.Open(strFilePath, System.IO.FileMode.Create);
            BinaryWriter oBinaryWriter = new BinaryWriter(oStreamOut);

            try
            {
                // As in the Keysight export, fewer than two samples ends in the framework
                // exception.
                double dVoltDev = Signal[1] - Signal[0];
                double dYOffset = WaveInfo.Offset;
                double dXDelta = WaveInfo.Interval;
                double dXOffset = 0;
                int lWaveSize = 0;
                int dYGainDPO7KAndDSA70K = 0;
                int dYGain = 0;
                Boolean bIsDPO7KAndDSA70KDigital = false;

                String strPowerLine = "";
                //get all data

                lWaveSize = (int)(WaveInfo.RecordLength * 4);

                List<float> data = new List<float>();

                int nSample = 0;
                // Copies RecordLength samples, the same count as the other exports.
                for (int i = 0; i < lWaveSize / 4; i++)
                {
                    data.Add((float)Signal[i]);
                }

                // 2 + 8 + 1 bytes of fixed leading marks, before the length fields.
                oBinaryWriter.Write(new byte[2] { 0xF0, 0xF0 });
                oBinaryWriter.Write(new char[8] { ':', 'W', 'F', 'M', '#', '0', '0', '3' });
                oBinaryWriter.Write((byte)0x09);
                int headerSize = 0x0346;
                // Example: 1000 samples give 4000 + 838 - 10 = 4828, which is the final file
                // length (838 + 4000) minus the first 10 bytes.
                uint dataLength = (uint)((data.Count * 4) + headerSize - 10);
                oBinaryWriter.Write((uint)dataLength);
                Int32 startWaveformOffset = 0x04;
                oBinaryWriter.Write(startWaveformOffset);
                oBinaryWriter.Write(headerSize);
                // 23 here: 11 leading bytes plus three 4-byte fields.
                int loc = (int)oBinaryWriter.BaseStream.Position;
                // Only the listed index values emit a float. Every other value of i writes
                // a zero byte.
                for (int i = loc; i < headerSize; i++)
                {
                    // Because i is reset to the stream position after each write, i always equals
                    // the current file offset when tested. Each listed offset is reached exactly
                    // once and receives 4 bytes.
                    if (i == 0x01e8)
                    {
                        oBinaryWriter.Write((float)WaveInfo.Interval);
                    }
                    else if (i == 0x0138)
                    {
                        oBinaryWriter.Write((float)50.3);
                    }
                    else if (i == 0xA8)
                    {
                        oBinaryWriter.Write((float)1);
                    }
                    else if (i == 0xB0)
                    {
                        oBinaryWriter.Write((float)0);
                    }
                    else if (i == 0x01F8)
                    {
                        oBinaryWriter.Write((float)data.Count);
                    }
                    else
                    {
                        oBinaryWriter.Write((byte)0);
                    }
                    // The loop's i++ then lands on the next unwritten offset. The header ends
                    // exactly at 0x346 (838), so the samples start there.
                    i = (int)oBinaryWriter.BaseStream.Position - 1;


                }

                // Same chunking as the other exports.
                int batch_size = 512000;
                for (int i = 0; i <= data.Count / batch_size; i++)
                {
                    float[] block = null;
                    if (i == data.Count / batch_size)
                    {
                        if (data.Count % batch_size != 0)
                        {
                            block = data.Skip(i * batch_size).Take(data.Count % batch_size).ToArray();
                        }
                    }
                    else
                    {
                        block = data.Skip(i * batch_size).Take(batch_size).ToArray();
                    }
                    if (block == null)
                        continue;
                    oBinaryWriter.Write(block.SelectMany(f => BitConverter.GetBytes(f)).ToArray());
                }

                oBinaryWriter.Close();
                oBinaryWriter.Dispose();
                oStreamOut.Close();
                oStreamOut.Dispose();

                return strFilePath;
            }
            catch (Exception ex)
            {
                throw new AppFrameworkException("\nError found in Reading Waveform.");

            }
            finally
            {
                if (oBinaryWriter != null)
                {
                    oBinaryWriter.Close();
                    oBinaryWriter.Dispose();
                }
                if (oStreamOut != null)
                {
                    oStreamOut.Close();
                    oStreamOut.Dispose();
                }
            }
        }
        /// <summary>
        /// Call to refresh and read new waveform
        /// </summary>
        public virtual void RefreshWaveform()
        {

            // Reloads only when the ID in the cache file differs from the last one this object
            // loaded or wrote.
            if (!CheckIfUniqueIDMatch())
            {

                WaveformInfo oWaveInfo = new WaveformInfo();
                // If the cache file does not exist, opening it here throws. A missing cache
                // therefore ends in that exception rather than a reload.
                oWaveInfo = oWaveInfo.LoadFromJsonFileFormat(GetCacheWaveformPath());

                if (ChannelName.Contains("Memory"))
                {
                    // Memory channels are read back from their own cache file, and oBaseSignal is
                    // left as it was.
                    LoadFrom(ChannelName);
                }
                else
                {
                    // Re-reading the raw file rewrites the cache with a new GUID, so any other
                    // object sharing this path will reload in turn.
                    if (LoadSignalFromFile(oWaveInfo.RawWaveformFile) == -1)
                    {


                        throw new AppFrameWork.AppFrameworkException("Error in reading Waveforn " + oWaveInfo.RawWaveformFile);

                    }
                }
                // Skipped when no raw load has happened, for example a Memory channel loaded only
                // from cache.
                if (oBaseSignal != null)
                {
                    oBaseSignal.CalculateVHighVLow();
                }

            }
        }
        public void ClearSignal()
        {
            // Removes the channel's cache file, so GetCacheID then returns "NoID". Signal,
            // WaveInfo and CurrUniqueID are kept.
            String filepath = GetCacheWaveformPath();
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }
            oBaseSignal = null;
        }

        public int SaveAs(string strBufferName)
        {
            try
            {

                // With no WaveInfo, nothing is written and 0 is returned.
                if (WaveInfo != null)
                {
                    String strUniqueID = System.Guid.NewGuid().ToString();

                    if (!Directory.Exists(Path.GetDirectoryName(GetCacheWaveformPath(strBufferName))))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(GetCacheWaveformPath(strBufferName)));
                    }


                    // The copy keeps the current header, including its UniqueID. So
                    // LoadFrom(strBufferName) on an object whose CurrUniqueID already equals that
                    // ID skips reading the samples.
                    WaveInfo.SaveToJsonFileFormat(GetCacheWaveformPath(strBufferName));

                    FileStream oFileStream = null;
                    BinaryWriter oBinaryWriter = null;

                    try
                    {
                        oFileStream = new FileStream(GetCacheWaveformPath(strBufferName), FileMode.Append);
                        oBinaryWriter = new BinaryWriter(oFileStream);

                        // Writes the same RecordLength doubles as the channel cache, directly
                        // after the header. A null Signal throws and returns -1.
                        oBinaryWriter.Write(Signal.Take((int)WaveInfo.RecordLength).SelectMany(value => BitConverter.GetBytes(value)).ToArray());



                    }
                    finally
                    {
                        if (oBinaryWriter != null)
                        {
                            oBinaryWriter.Close();
                            oBinaryWriter.Dispose();
                        }
                        if (oFileStream != null)
                        {
                            oFileStream.Close();
                            oFileStream.Dispose();
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                FWAppObj.ShowMessage("Unable to save waveform to buffer.", "Read Waveform", "OK");
                return -1;
            }
            finally
            {


            }
            return 0;
        }

        public bool CheckIfUniqueIDMatch()
        {
            // Opens and parses the cache header on every call.
            if (GetCacheID() == CurrUniqueID)
            {
                return true;
            }
            else
            {
                return false;
            }


        }
        /// <summary>
        /// return waveform's unique ID in the file
        /// </summary>
        /// <returns></returns>
        public String GetCacheID()
        {
            // Returns the header's UniqueID, or "NoID" when the channel has no cache file.
            if (File.Exists(GetCacheWaveformPath(this.ChannelName)))
            {
                WaveformInfo oWaveInfo = new WaveformInfo();
                oWaveInfo = oWaveInfo.LoadFromJsonFileFormat(GetCacheWaveformPath(ChannelName));
                return oWaveInfo.UniqueID;
            }
            else
            {
                return "NoID";
            }

        }
        /// <summary>
        /// Read waveform from the cache file of the specified buffer name
        /// </summary>
        /// <param name="strBufferName"></param>
        public void LoadFrom(string strBufferName)
        {
            // Reads the header of the named buffer, which also records where its samples begin.
            WaveformInfo oWaveInfo = new WaveformInfo();
            String ChannelWaveformPath = GetCacheWaveformPath(strBufferName);
            oWaveInfo = oWaveInfo.LoadFromJsonFileFormat(ChannelWaveformPath);
            // WaveInfo is replaced even when the samples below are not re-read.
            this.WaveInfo = oWaveInfo;
            // If the IDs match, Signal is assumed to already hold these samples.
            if (oWaveInfo.UniqueID != CurrUniqueID)
            {
                FileStream fileStream = null;
                //Open file stream for read
                BinaryReader binReader = null;
                try
                {


                    fileStream = new FileStream(ChannelWaveformPath, System.IO.FileMode.Open);
                    binReader = new BinaryReader(fileStream);

                    Byte[] data;
                    // Eight bytes per double. Example: RecordLength 1000 reads 8000 bytes.
                    data = new Byte[WaveInfo.RecordLength * 8];

                    //set reader to start
                    binReader.BaseStream.Position = oWaveInfo.GetWaveformStartIndex();
                    // Starts at the character count of the header. Any bytes the single Read call
                    // does not fill stay zero and become 0.0 samples.
                    binReader.Read(data, 0, (int)WaveInfo.RecordLength * 8);

                    GC.Collect();
                    Signal = new double[(int)WaveInfo.RecordLength];
                    // Reinterprets the bytes as doubles in host byte order, matching how
                    // BitConverter wrote them.
                    Buffer.BlockCopy(data, 0, Signal, 0, (int)(WaveInfo.RecordLength * 8));


                }
                finally
                {
                    if (binReader != null)
                    {
                        binReader.Close();
                        binReader.Dispose();
                    }
                    if (fileStream != null)
                    {
                        fileStream.Close();
                        fileStream.Dispose();
                    }

                }


                // The ID is recorded only after the samples have been read, so a failed read
                // leaves the old ID in place.
                CurrUniqueID = oWaveInfo.UniqueID;
            }
        }

        #endregion
    }

}
