using System;

namespace AppFrameWork.UDP
{
    /// <summary>
    /// Log entry raised by UDPConnection. The shown code uses LogType "Information" or "Error", and
    /// ExceptionDetails is null unless an exception was caught.
    /// </summary>
    public class UDPLoggingInformation : EventArgs
    {
        #region Properties

        /// <summary>
        /// The type of logging such as Warning, Information
        /// </summary>
        public string LogType { get; set; }

        /// <summary>
        /// The information within the logging
        /// </summary>
        public string LogInformation { get; set; }

        /// <summary>
        /// Any exception details required
        /// </summary>
        public Exception ExceptionDetails { get; set; }

        #endregion Properties

        #region Constructors

        public UDPLoggingInformation(string logType, string logInformation, Exception exception)
        {
            LogType = logType;
            LogInformation = logInformation;
            ExceptionDetails = exception;
        }

        #endregion Constructors
    }
}
