/*
 * Exception type that carries an ErrorLevel and a message string of its own.
 */
using System;

namespace AppFrameWork
{
    public class ErrorHandler : Exception
    {
       private String m_ErrorString;
       private ErrorLevel m_ErrorLevel;

       public ErrorLevel ErrorLevel
       {
           get { return this.m_ErrorLevel; }
           set { this.m_ErrorLevel = value; }
       }

       public String ErrorString
       {
           get { return this.m_ErrorString; }
           set { this.m_ErrorString = value; }
       }

       /// <summary>
       /// The default state means no error: level NO_ERROR with an empty string.
       /// </summary>
       public ErrorHandler()
       {
           this.m_ErrorLevel = ErrorLevel.NO_ERROR;
           this.m_ErrorString = "";
       }

       /// <summary>
       /// errMsg is stored only in ErrorString and is not passed to the base Exception, so Message
       /// does not contain it.
       /// </summary>
       public ErrorHandler(ErrorLevel errLevel, String errMsg)
       {
           this.m_ErrorLevel = errLevel;
           this.m_ErrorString = errMsg;
       }
    }
}
