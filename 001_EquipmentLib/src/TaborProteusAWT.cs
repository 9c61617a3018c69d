/*
 * Drives a waveform generator through VISA with text commands for amplitude, offset, sampling
 * rate, segments, channels, function and generation modes, plus a block upload for waveform bytes.
 * The constructor turns on read termination on m_VisaObject along with the newline
 * TerminationChar. GetChannelList combines the model from the *IDN? reply with the current
 * sampling rate. From them it fills two parallel lists of channel and segment numbers kept in the
 * object. SetChannel and TurnOnOutput send channel selection commands, while the other setters
 * name no channel.
 */
using System;
using System.Collections.Generic;
using AppFrameWork.DebugConsole;
using AppFrameWork.EquipmentLib;
using AppFrameWork;
using System.Threading;
using System.Globalization;

namespace EquipmentLib
{
    public class TaborProteusAWT : GenericVISA, IGenericIO
    {
        /// <summary>
        /// Index-aligned with lChannel: the segment at position i goes with the channel at position
        /// i. Only GetChannelList refills both lists.
        /// </summary>
        List<Int32> lSegment = new List<int>();
        List<Int32> lChannel = new List<int>();
        

        public TaborProteusAWT() : base()
        {
            // Read termination is switched on here, and TerminationChar is also set to '\n';
            // Timeout is 20000 in the base's units.
            m_VisaObject.SetTerminationEnabled(true);
            m_VisaObject.SetTerminationChar(10);
            TerminationChar = '\n';
            Timeout = 20000;
        }

        public override string GetEquipmentTypeName()
        {
            return "TaborProteusAWT";
        }


        public string GetModel()
        {
            // The second comma-separated field of the *IDN? reply is taken as the model, so
            // "x,P9484M,y,z" gives "P9484M"; a reply with no comma gives "".
            string[] strAns = this.Query("*IDN?").Split(',');

            if (strAns.Length > 1)
            {
                return strAns[1];
            }
            else
            {
                return "";
            }
        }

        public void DeleteAllTrace()
        {
            this.WriteCmd(":TRAC:DEL:ALL");
        }

        public void SetAmplitude(double dSetting)
        {
            this.WriteCmd(":SOUR:VOLT:AMPL " + dSetting.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Unlike the Noisecom getters, the getters in this class let a non-numeric reply raise
        /// FormatException from double.Parse.
        /// </summary>
        public double GetAmplitude()
        {
            return double.Parse(this.Query(":SOUR:VOLT:AMPL?"), CultureInfo.InvariantCulture);
        }

        public void SetOffset(double dSetting)
        {
            this.WriteCmd(":SOUR:VOLT:OFFS " + dSetting.ToString(CultureInfo.InvariantCulture));
        }

        public void SetSamplingRate(double dSetting)
        {
            this.WriteCmd(":SOUR:FREQ:RAST " + dSetting.ToString(CultureInfo.InvariantCulture));
        }

        public void SelectSegment(int iSegment)
        {
            this.WriteCmd(":TRAC:SEL " + iSegment.ToString());
        }

        public double GetSamplingRate()
        {
            return double.Parse(this.Query(":SOUR:FREQ:RAST?"), CultureInfo.InvariantCulture);
        }

        public double GetOffset()
        {
            return double.Parse(this.Query(":VOLT:OFFS?"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Both queries run before the lists are cleared, so if either throws, the lists keep their
        /// old contents. A model that matches no branch leaves both lists empty.
        /// </summary>
        public void GetChannelList()
        {
                string strModel = GetModel();
                double dSR = this.GetSamplingRate();

                this.lSegment.Clear();
                this.lChannel.Clear();

                if (strModel.Contains("P9484") || strModel.Contains("P2584") || strModel.Contains("P1284"))
                {
                    // In this branch, a rate of 2.5E+9 or less, including exactly 2.5E+9, gives
                    // channels 1 to 4 with segments 1, 2, 1, 2. Above that rate, only the odd
                    // channels 1 and 3 remain, each with segment 1. The two-, eight- and
                    // twelve-channel branches below follow the same pattern.
                    if (dSR <= 2.5E+9)
                    {
                        this.lChannel.Add(1);
                        this.lChannel.Add(2);
                        this.lChannel.Add(3);
                        this.lChannel.Add(4);
                        this.lSegment.Add(1);
                        this.lSegment.Add(2);
                        this.lSegment.Add(1);
                        this.lSegment.Add(2);
                    }
                    else
                    {
                        this.lChannel.Add(1);
                        this.lChannel.Add(3);
                        this.lSegment.Add(1);
                        this.lSegment.Add(1);
                    }
                }

                else if (strModel.Contains("P9482") || strModel.Contains("P2582") || strModel.Contains("P1282"))
                {

                    if (dSR <= 2.5E+9)
                    {
                        this.lChannel.Add(1);
                        this.lChannel.Add(2);
                        this.lSegment.Add(1);
                        this.lSegment.Add(2);
                    }
                    else
                    {
                        this.lChannel.Add(1);
                        this.lSegment.Add(1);
                    }
                }

                else if (strModel.Contains("P9488") || strModel.Contains("P2588") || strModel.Contains("P1288"))
                {

                    if (dSR <= 2.5E+9)
                    {
                        this.lChannel.Add(1);
                        this.lChannel.Add(2);
                        this.lChannel.Add(3);
                        this.lChannel.Add(4);
                        this.lChannel.Add(5);
                        this.lChannel.Add(6);
                        this.lChannel.Add(7);
                        this.lChannel.Add(8);
                        this.lSegment.Add(1);
                        this.lSegment.Add(2);
                        this.lSegment.Add(1);
                        this.lSegment.Add(2);
                        this.lSegment.Add(1);
                        this.lSegment.Add(2);
                        this.lSegment.Add(1);
                        this.lSegment.Add(2);
                    }
                    else
                    {
                        this.lChannel.Add(1);
                        this.lChannel.Add(3);
                        this.lChannel.Add(5);
                        this.lChannel.Add(7);
                        this.lSegment.Add(1);
                        this.lSegment.Add(1);
                        this.lSegment.Add(1);
                        this.lSegment.Add(1);
                    }
                }

                else if (strModel.Contains("P94812") || strModel.Contains("P25812") || strModel.Contains("P12812"))
                {

                    // None of this branch's model strings contains an earlier branch's string, so
                    // Contains cannot send a twelve-channel model into a previous branch. Above
                    // 2.5E+9, the odd channels 1 to 11 remain here.
                    if (dSR <= 2.5E+9)
                    {
                        this.lChannel.Add(1);
                        this.lChannel.Add(2);
                        this.lChannel.Add(3);
                        this.lChannel.Add(4);
                        this.lChannel.Add(5);
                        this.lChannel.Add(6);
                        this.lChannel.Add(7);
                        this.lChannel.Add(8);
                        this.lChannel.Add(9);
                        this.lChannel.Add(10);
                        this.lChannel.Add(11);
                        this.lChannel.Add(12);
                        this.lSegment.Add(1);
                        this.lSegment.Add(2);
                        this.lSegment.Add(1);
                        this.lSegment.Add(2);
                        this.lSegment.Add(1);
                        this.lSegment.Add(2);
                        this.lSegment.Add(1);
                        this.lSegment.Add(2);
                        this.lSegment.Add(1);
                        this.lSegment.Add(2);
                        this.lSegment.Add(1);
                        this.lSegment.Add(2);
                    }
                    else
                    {
                        this.lChannel.Add(1);
                        this.lChannel.Add(3);
                        this.lChannel.Add(5);
                        this.lChannel.Add(7);
                        this.lChannel.Add(9);
                        this.lChannel.Add(11);
                        this.lSegment.Add(1);
                        this.lSegment.Add(1);
                        this.lSegment.Add(1);
                        this.lSegment.Add(1);
                        this.lSegment.Add(1);
                        this.lSegment.Add(1);
                    }
                }

                else if (strModel.Contains("P9082"))
                {
                    // From here on the branches ignore dSR: every listed channel gets segment 1.
                    this.lChannel.Add(1);
                    this.lChannel.Add(2);
                    this.lSegment.Add(1);
                    this.lSegment.Add(1);
                }

                else if (strModel.Contains("P9084"))
                {
                    this.lChannel.Add(1);
                    this.lChannel.Add(2);
                    this.lChannel.Add(3);
                    this.lChannel.Add(4);
                    this.lSegment.Add(1);
                    this.lSegment.Add(1);
                    this.lSegment.Add(1);
                    this.lSegment.Add(1);
                }

                else if (strModel.Contains("P9086"))
                {
                    this.lChannel.Add(1);
                    this.lChannel.Add(2);
                    this.lChannel.Add(3);
                    this.lChannel.Add(4);
                    this.lChannel.Add(5);
                    this.lChannel.Add(6);
                    this.lSegment.Add(1);
                    this.lSegment.Add(1);
                    this.lSegment.Add(1);
                    this.lSegment.Add(1);
                    this.lSegment.Add(1);
                    this.lSegment.Add(1);
                }
            
        }

        /// <summary>
        /// The session is closed only when a handle is open, and the method reports true either
        /// way. It returns false only if closing or resetting the fields throws.
        /// </summary>
        public Boolean Disconnect()
        {
            try
            {
                if (m_VisaObject.VI != 0)
                {

                    m_VisaObject.Close();
                    m_VisaObject.VI = 0;
                    m_VisaObject.Sesssion = 0;
                    this.m_IsConnected = false;
                }

                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Uses ":INST:CHAN:SEL", while TurnOnOutput selects with ":INST:CHAN"; either way, the
        /// chosen channel stays selected for later commands.
        /// </summary>
        public void SetChannel(int iChannel)
        {
                this.WriteCmd(":INST:CHAN:SEL " + iChannel.ToString());
        }

        public void SendWaveformData(Byte[] WaveformData)
        {

            
            // iLength is the number of digits in the byte count, which forms a definite-length
            // block header. For example, 4096 bytes give "4096", which has four digits, so the
            // command is "*OPC?; :TRAC:DATA 0#44096". An empty array gives "0#10". The header and
            // the raw bytes are then passed to the base method.
            int iLength = WaveformData.Length.ToString().Length;
            string WaveformCmd = "*OPC?; :TRAC:DATA 0#" + iLength.ToString() + WaveformData.Length.ToString();

             base.WriteCmdDataWithoutLog(WaveformData, WaveformCmd);

        }

        /// <summary>
        /// The shape string is appended unchecked, so the instrument decides which names it
        /// accepts; SetFunctionMode and SetGenerationMode below do the same with their strings.
        /// </summary>
        public void SetWaveformShape(string strShape)
        {
                this.WriteCmd("SOUR:FUNC:SHAP " + strShape);
        }

        public String GetWaveformShape()
        {
                return this.Query("SOUR:FUNC:SHAP?");
        }

        public void SetFunctionMode(string strMode)
        {
                this.WriteCmd(":SOUR:FUNC:MODE " + strMode);
        }

        public void TurnOnOutput(int Channel, bool bOn)
        {


            // The channel must be selected first because the ":OUTP" command that follows names no
            // channel; the channel also stays selected after the call.
            this.WriteCmd(":INST:CHAN " + Channel.ToString() );
                if (bOn)
                {
                    this.WriteCmd(":OUTP ON");
                }
                else
                {
                    this.WriteCmd(":OUTP OFF");
                }

        }

        public void SetGenerationMode(string strMode)
        {
                this.WriteCmd(":SOUR:MODE " + strMode);
        }

        public string GetGenerationMode()
        {
                return this.Query(":SOUR:MODE?");
        }
    }




}
