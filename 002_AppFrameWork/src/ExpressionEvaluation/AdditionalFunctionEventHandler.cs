/*
 * Delegate signature for handlers of additional-function events in expression evaluation.
 */
namespace ExpressionEvaluation
{
   public delegate void AdditionalFunctionEventHandler(object sender, AdditionalFunctionEventArgs e);
}
