using System;

namespace ExpressionEvaluation
{
    /// <summary>
    /// Shared evaluator for the script steps: conditions and loops read a boxed bool, operations a
    /// boxed double. The parsing is handed to NCalc; a function NCalc does not know is offered to
    /// the AdditionalFunctionEventHandler subscribers, and a bare word stands for its own text, as
    /// text values arrive unquoted.
    /// </summary>
    public class ExpressionEval : IExpression
    {
        private static ExpressionEval instance = null;
        private string strExpression = string.Empty;

        public event AdditionalFunctionEventHandler AdditionalFunctionEventHandler;

        protected ExpressionEval()
        {
        }

        public static ExpressionEval GetInstance()
        {
            if (instance == null)
            {
                instance = new ExpressionEval();
            }
            return instance;
        }

        public string Expression
        {
            get { return strExpression; }
            set { strExpression = value ?? string.Empty; }
        }

        public object Evaluate()
        {
            NCalc.Expression exp = new NCalc.Expression(strExpression);
            exp.EvaluateFunction += (name, args) =>
            {
                AdditionalFunctionEventHandler handler = AdditionalFunctionEventHandler;
                if (handler == null) return;
                object[] parameters = new object[args.Parameters.Count];
                for (int i = 0; i < parameters.Length; i++)
                {
                    parameters[i] = args.Parameters.Evaluate(i);
                }
                AdditionalFunctionEventArgs e = new AdditionalFunctionEventArgs(name, parameters);
                handler(this, e);
                if (e.ReturnValue != null) args.Result = e.ReturnValue;
            };
            exp.EvaluateParameter += (name, args) =>
            {
                args.Result = name;
            };

            object result = exp.Evaluate();
            if (result == null || result is bool || result is string)
            {
                return result;
            }
            return Convert.ToDouble(result);
        }
    }
}
