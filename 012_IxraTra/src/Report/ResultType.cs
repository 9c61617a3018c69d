namespace IxraTra.Report
{
    /// <summary>
    /// further abstract to three type.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// The order of the members sets their underlying values: Pass is 0, Fail is 1 and Untested
        /// is 2.
        /// </summary>
        Pass,
        Fail,
        Untested
    }
}
