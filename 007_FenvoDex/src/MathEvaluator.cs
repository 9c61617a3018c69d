/*
 * Evaluates an arithmetic string as XPath: + - * are spaced out, / and % become div and mod, and
 * number(...) runs on an empty document, so "7%4" yields 3.
 */
using System;
using System.Xml.XPath;
using System.IO;
using System.Text.RegularExpressions;

namespace FenvoDex
{
    public class MathEvaluator
    {
        public static double Evaluate(string expression)
        {
            string xpathExpression = String.Format("number({0})", new Regex(@"([\+\-\*])").Replace(expression, " ${1} ").Replace("/", " div ").Replace("%", " mod "));
            var reader = new StringReader("<r/>");
            var input = new XPathDocument(reader);
            var navigator = input.CreateNavigator();
            return (double)navigator.Evaluate(xpathExpression);
        }

         
    }
}
