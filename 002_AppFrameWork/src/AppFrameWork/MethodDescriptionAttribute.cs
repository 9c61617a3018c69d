using System;
using System.Linq;

namespace AppFrameWork
{
    /// <summary>
    /// Defines the MethodDescriptionAttribute class for a method's custom attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class MethodDescriptionAttribute : Attribute
    {
        /// <summary>
        /// Expects the method name, optionally followed by a description and a parameter text
        /// </summary>
        /// <param name="lDescription"></param>
        public MethodDescriptionAttribute(string[] lDescription)
        {
            // A one-element array sets only MethodName. With two elements the parameter text
            // becomes "No Parameters". Any elements after the third are ignored.
            if (lDescription != null)
            {
                if (lDescription.Length != 0)
                    MethodName = lDescription[0];
                //if a description is given
                if (lDescription.Length == 2)
                {
                    MethodParameterText = "No Parameters";
                    MethodDescriptionText = new string [] {lDescription[1]};
                }
                //if a parameter text is given
                if (lDescription.Length > 2)
                {
                    MethodDescriptionText = new string[] { lDescription[1] };
                    MethodParameterText = lDescription[2];
                }
            }
            
        }

        /// <summary>
        /// Method name, description and parameter text, in the order of the array form
        /// </summary>
        public MethodDescriptionAttribute(string Name, string Description, string Param)
            : this(new string[] { Name, Description, Param })
        {
        }

        public MethodDescriptionAttribute(string Name, string Param, string[] lDescription)
        {
            MethodName = Name;
            MethodParameterText = Param;
            MethodDescriptionText = lDescription;
        }

        public string MethodName;
        public string[] MethodDescriptionText;
        public string MethodParameterText;

    }
}
