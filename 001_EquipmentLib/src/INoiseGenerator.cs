/*
 * Declares a noise generator contract on IGenericIO. It has three attenuation getters, three
 * matching setters and one output switch, each tagged with both MethodDescription and
 * RunScript(true). The third MethodDescription argument lists the parameters as name:type, or void
 * when there are none.
 */
using AppFrameWork;

namespace EquipmentLib
{
    public interface INoiseGenerator : IGenericIO
    {
        [MethodDescription("GetInputAttenuation", "Gets the input attenuation in dB", "void")]
        [RunScript(true)]
        double GetInputAttenuation();

        [MethodDescription("GetNoiseAttenuation", "Gets the noise attenuation in dB", "void")]
        [RunScript(true)]
        double GetNoiseAttenuation();

        [MethodDescription("GetOutputAttenuation", "Gets the output attenuation in dB", "void")]
        [RunScript(true)]
        double GetOutputAttenuation();

        /// <summary>
        /// Each setter takes a double attn in the same dB unit its paired getter returns. For
        /// example, SetInputAttenuation pairs with GetInputAttenuation.
        /// </summary>
        [MethodDescription("SetInputAttenuation", "Sets the input attenuation in dB", "attn:double")]
        [RunScript(true)]
        void SetInputAttenuation(double attn);

        [MethodDescription("SetNoiseAttenuation", "Sets the noise attenuation in dB", "attn:double")]
        [RunScript(true)]
        void SetNoiseAttenuation(double attn);

        [MethodDescription("SetOutputAttenuation", "Sets the output attenuation in dB", "attn:double")]
        [RunScript(true)]
        void SetOutputAttenuation(double attn);

        [MethodDescription("TurnOnOutput", "Turn on the output on the noise generator", "on:bool")]
        [RunScript(true)]
        void TurnOnOutput(bool on);

    }
}
