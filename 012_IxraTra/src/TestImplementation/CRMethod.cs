namespace IxraTra.TestImplementation
{
    /// <summary>
    /// clock recovery methodm actually an PAM4 sink test add-on.
    /// </summary>
    public enum CRMethod
    {
        /// <summary>
        /// The order of the members sets their underlying values, starting at 0 with ConfigFile.
        /// </summary>
        ConfigFile,
        ClockRecovery,
        None
    }  
}
