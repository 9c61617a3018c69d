/*
 * Sets and reads one ISI value as a double; unlike the other instrument interfaces here, it does
 * not extend IGenericIO.
 */
namespace AppFrameWork
{
    public interface IISIGenerator
    {
        [RunScriptAttribute(true)]
        void SetISI(double dISI);
        [RunScriptAttribute(true)]
        double GetISI();

    }
}
