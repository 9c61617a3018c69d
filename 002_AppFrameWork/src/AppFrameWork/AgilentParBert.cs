
/*
 * Declares a class whose Sj, Rj, output-level and Sj2 frequency setters do nothing and whose
 * getters return 0, with no instrument access.
 */
namespace AppFrameWork
{
    public class AgilentParBert
    {
        #region //////////////////////General Settings /////////////////////

        public void SetSj(double dSj)
        {
        }

        public double GetCurrentSj()
        {
            // Returns 0 without sending any query.
            return 0;

        }

        public void SetRj(double dRj)
        {
            


        }

        public double GetCurrentRj()
        {

            return 0;
        }

        public void SetOutputLevel(double dLevel)
        {


        }

        public double GetCurrentOutputLevel()
        {
            return 0;
        }

        public void SetSj2Frequency(double dSjFrequency)
        {
        }

        #endregion
    }
}
