/*
 * Empty class with only a parameterless constructor; it holds no state.
 */
namespace AppFrameWork
{
    public class LicenseValidator
    {
        public LicenseValidator()
        {
        }
    }
}
