/*
 * Controls a noise generator's input, noise and output attenuators and its output state with text
 * commands. Every command and query goes through the Equipment base after a newline is made sure
 * at its end. Each getter parses the reply with the invariant culture and returns 9e+37 instead of
 * throwing when the query or the parse fails.
 */
using System.Globalization;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;

namespace EquipmentLib
{
    public class NoisecomNoiseGenerator : Equipment, INoiseGenerator, IGenericIO
    {
        /// <summary>
        /// Because this terminator is public and static, every instance shares it, and a change
        /// affects all later queries and writes.
        /// </summary>
        public static string WriteTerminationChar = "\n";

        public override string GetEquipmentTypeName()
        {
            return "NoisecomNoiseGenerator";
        }

        public override string GetVendorName()
        {
            return "Noisecom";
        }

        /// <summary>
        /// Ensure Write Termination Char is correctly appended
        /// The is no Noisecom specific Write Termination char
        /// </summary>
        public override string Query(string query)
        {
            return base.Query(query.EndsWith(WriteTerminationChar) ? query : query + WriteTerminationChar);
        }

        /// <summary>
        /// The terminator is appended only when missing, as in Query, so a command already ending
        /// in it gets no second one.
        /// </summary>
        public override bool WriteCmd(string command)
        {
            return base.WriteCmd(command.EndsWith(WriteTerminationChar) ? command : command + WriteTerminationChar);
        }

        public double GetInputAttenuation()
        {
            try
            {
                // A reply such as "20" parses to 20. A non-numeric reply or a failed query is
                // logged and becomes 9e+37, so callers must check for that value; the other two
                // getters behave the same way.
                return double.Parse(Query(":SIGNal:ATTenuation?"), CultureInfo.InvariantCulture);
            }
            catch(System.Exception p_e)
            {
                FWDebug.PrintErrLine("Exception encountered: " + p_e.Message);
                return 9e+37;
            }
        }

        public double GetNoiseAttenuation()
        {
            try
            {
                return double.Parse(Query(":NOISe:ATTenuation?"), CultureInfo.InvariantCulture);
            }
            catch(System.Exception p_e)
            {
                FWDebug.PrintErrLine("Exception encountered: " + p_e.Message);
                return 9e+37;
            }               
        }

        public double GetOutputAttenuation()
        {
            try
            {
                return double.Parse(Query(":OUTPut:ATTenuation?"), CultureInfo.InvariantCulture);
            }
            catch( System.Exception p_e )
            {
                FWDebug.PrintErrLine("Exception encountered: " + p_e.Message);
                return 9e+37;
            }

        }

        public void SetInputAttenuation( double attn )
        {
            // The value is formatted with the invariant culture.
            WriteCmd(":SIGNal:ATTenuation " + attn.ToString(CultureInfo.InvariantCulture));
        }

        public void SetNoiseAttenuation( double attn )
        {
            var cmd = ":NOISe:ATTenuation " + attn.ToString(CultureInfo.InvariantCulture);
            WriteCmd( cmd );
        }

        public void SetOutputAttenuation( double attn )
        {
            WriteCmd(":OUTPut:ATTenuation " + attn.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// true sends ":OUTPut:STATe ON" and false sends ":OUTPut:STATe OFF".
        /// </summary>
        public void TurnOnOutput( bool on )
        {
            WriteCmd( ":OUTPut:STATe " + (on ? "ON" : "OFF") );
        }
    }
}
