/*
 * Stands in for a noise generator by implementing INoiseGenerator and IGenericIO, printing each
 * call to the FWDebug console. Connect always succeeds, WriteCmd always returns true and Query
 * always returns "OK".
 */
using AppFrameWork.TestEquipmentObj;
using AppFrameWork.DebugConsole;

namespace EquipmentLib
{
    public class DummyNoiseGenerator : Equipment, INoiseGenerator, AppFrameWork.IGenericIO
    {
        // Simulated: selected as "DummyNoiseGenerator", and no command reaches an instrument.
        public override string GetEquipmentTypeName()
        {
            return "DummyNoiseGenerator";
        }

        public override bool Connect()
        {
            return true;
        }

        public override bool WriteCmd(string command)
        {
			FWDebug.PrintLine(string.Format("DummyNoiseGenerator.WriteCmd({0})", command));
			return true;
        }

        public override string Query(string query)
        {
			FWDebug.PrintLine(string.Format("DummyNoiseGenerator.Query({0})", query));
			return "OK";
        }

        /// <summary>
        /// The getters return 0 whatever a setter was given, since no value is stored.
        /// </summary>
        public double GetInputAttenuation()
        {
			FWDebug.PrintLine("DummyNoiseGenerator.GetInputAttenuation()");
			return 0;
        }

        public double GetNoiseAttenuation()
        {
			FWDebug.PrintLine("DummyNoiseGenerator.GetNoiseAttenuation()");
			return 0;
        }

        public double GetOutputAttenuation()
        {
			FWDebug.PrintLine("DummyNoiseGenerator.GetOutputAttenuation()");
			return 0;
        }

        public void SetInputAttenuation(double attn)
        {
			FWDebug.PrintLine(string.Format("DummyNoiseGenerator.SetInputAttenuation({0})", attn));
        }

        public void SetNoiseAttenuation(double attn)
        {
			FWDebug.PrintLine(string.Format("DummyNoiseGenerator.SetNoiseAttenuation({0})", attn));
        }

        public void SetOutputAttenuation(double attn)
        {
			FWDebug.PrintLine(string.Format("DummyNoiseGenerator.SetOutputAttenuation({0})", attn));
        }

        /// <summary>
        /// Only logs the call; no output state is kept.
        /// </summary>
        public void TurnOnOutput(bool on)
        {
			FWDebug.PrintLine(string.Format("DummyNoiseGenerator.TurnOnOutput({0})", on));
        }
    }
}
