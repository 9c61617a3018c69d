using System;

namespace AppFrameWork.UDP
{
    /// <summary>
    /// Holds a value plus the type that decides how UDPConnection encodes it. Only string, int,
    /// float, double and bool produce bytes.
    /// </summary>
    public class UDPData
    {
        #region Properties

        /// <summary>
        /// The UDP data
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// The type of data
        /// </summary>
        /// <remarks>Use this to ensure you are binding the data to your receiving end correctly</remarks>
        public Type DataType { get; set; }

        #endregion Properties

        #region Constructors

        public UDPData(object data, Type type)
        {
            this.Data = data; this.DataType = type;
        }

        #endregion Constructors
    }
}
