/*
 * Creates an oscilloscope driver and hands it back only after it has connected, returning null
 * when creation, probing or connecting fails or throws. The parameterless form always builds an
 * AgilentScope, while the other opens the named VISA resource, asks for its identity and picks the
 * driver class and vendor tag from the reply before connecting.
 */
using System;

namespace AppFrameWork
{
    public class InstrumentClassFactory
    {
        public IOscilloscope GetOscilloscope()
        {
            try
            {
            
                IOscilloscope instrument = new AgilentScope();
                if (!instrument.Connect())
                {
                    return null;
                }
                return instrument;

            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public IOscilloscope GetOscilloscope(string resourceName)
        {
            try
            {

                BRIVATRAVisaIO visaIO = new BRIVATRAVisaIO();
                IOscilloscope instrument = null;
                // A return of 0 from Open is treated as success; any other result skips probing
                // and the method returns null.
                if (visaIO.Open(resourceName, AccessMode.NO_LOCK, 10000) == 0)
                {
                    // *IDN? is the standard instrument identification query; its reply is read
                    // back as one string.
                    visaIO.WriteString("*idn?\n");
                    string idnString = visaIO.ReadString();
                    // The reply is upper-cased before each test, so the vendor match ignores case,
                    // and the Agilent/Keysight test runs first.
                    if (idnString.ToUpper().Contains("AGILENT") || idnString.ToUpper().Contains("KEYSIGHT"))
                    {
                        instrument = new AgilentScope();
                        instrument.ScopeVendorInfo = ScopeVendor.KEYSIGHT;
                    }
                    else if (idnString.ToUpper().Contains("TEKTRONIX"))
                    {
                        instrument = new BeltaraScope();
                        instrument.ScopeVendorInfo = ScopeVendor.TEKTRONIX;
                    }
                    else if (idnString.ToUpper().Contains("ROHDE"))
                    {
                        instrument = new RnSOscilloscope();
                        instrument.ScopeVendorInfo = ScopeVendor.RNS;
                    }
                    else
                    {
                        // A reply naming no known vendor still gets an AgilentScope, tagged
                        // UNKNOWN rather than rejected.
                        instrument = new AgilentScope();
                        instrument.ScopeVendorInfo = ScopeVendor.UNKNOWN;
                    }
                    // ResourceName is set and the probe session closed before Connect is called on
                    // the new driver.
                    instrument.ResourceName = resourceName;
                    visaIO.Close();
                    if (!instrument.Connect())
                    {
                        instrument = null;
                    }
                }
                return instrument;
            }
            catch (Exception ex)
            {
                return null;
            }

        }

    }
}
