using System.Collections.Generic;

namespace FenvoDex.MeasurementLib
{
    /// <summary>
    /// Represents a single waveform as two lists of X and Y values
    /// </summary>
    public class Waveform
    {
        #region Waveform list creation

        public Waveform()
        {

        }
        #endregion

        #region Properties

        /// <summary>
        /// Neither list is created by the constructor, so both stay null until assigned.
        /// </summary>
        public List<double> XList;
        public List<double> YList; 

        #endregion
      
    }
}
