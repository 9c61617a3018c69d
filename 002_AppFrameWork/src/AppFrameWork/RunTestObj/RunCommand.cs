namespace AppFrameWork.RunTestObj
{
    /// <summary>
    /// The run dialog of the run in progress. The run panel and the measurement dialogs register
    /// their dialog here, so run status goes to it and its log is saved when the run ends.
    /// </summary>
    public static class RunCommand
    {
        public static DlgRunTestDialog RunTestDialog = null;
    }
}
