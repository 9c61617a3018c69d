using FenvoDex;
using IxraTra.TestImplementation;
using System;

namespace PCIECEM6RxTestPlugin.TestImpl
{
    public class PCIECEMPresetCal : CalMultipleVarMethod
    {
        /// <summary>
        /// Returns 9e36 when the scope is not Beltara or the read throws, as a value out of any real
        /// range.
        /// </summary>
        public double GetDeEmpMeasurement()
        {
            try
            {
                if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                {
                    PCIECEMStandardCalMethod std = new PCIECEMStandardCalMethod();
                    double Deemp = 0;
                   
                    return std.GetBeltaraDeEmphasis(ref Deemp);

                }
            }
            catch (Exception e)
            { }
            return 9e36;
        }
        /// <summary>
        /// Same 9e36 result as de-emphasis when the scope is not Beltara or the read fails; -1 is
        /// passed through to GetBeltaraPreshoot.
        /// </summary>
        public double GetPreShootMeasurement()
        {
            try
            {
                if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                {
                    PCIECEMStandardCalMethod std = new PCIECEMStandardCalMethod();
                    return std.GetBeltaraPreshoot(-1);
                }
            }
            catch (Exception e)
            { }
            return 9e36;
        }
    }
}
