/*
 * Lists test kinds, numbered 0 to 5 in declaration order.
 */
namespace AppFrameWork.TestListObj
{
    public enum TestType { CSharp, Python, Visual, Module, Compliance, MEASUREMENT }
}
