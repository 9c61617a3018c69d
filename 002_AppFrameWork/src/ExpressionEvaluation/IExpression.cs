/*
 * Contract for an expression held as text and evaluated to an object.
 */
namespace ExpressionEvaluation
{
    public interface IExpression
    {
        string Expression { get; set; }
        object Evaluate();
    }
}
