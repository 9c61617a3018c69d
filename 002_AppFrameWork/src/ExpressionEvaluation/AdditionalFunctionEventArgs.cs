/*
 * Carries a function's name and arguments to an event handler and returns the handler's result
 * through ReturnValue. GetParameters gives a fresh shallow copy of the arguments, or null when
 * none were given, so handlers cannot replace stored elements.
 */
using System;

namespace ExpressionEvaluation
{
    /// <remarks>
    /// Additional Function Event args - to pass to the parameters and 
    /// grab them
    /// </remarks>
    public class AdditionalFunctionEventArgs: System.EventArgs
    {
        private object[]    _parameters;
        private object		_return;
        private string      _name       = "";

        public AdditionalFunctionEventArgs(string name,object[] parameters)
        {
            _name        = name;
            _parameters  = parameters;
        }
        public string Name
        {
            get { return _name; }
        }
        public object ReturnValue
        {
            get { return _return; }
            set { _return = value; }
        }
        public object[] GetParameters()
        {
            if (_parameters==null) return null;
            object[] result = new object[_parameters.Length];
            Array.Copy(_parameters,result,result.Length);
            return result;
        }
    }
}
