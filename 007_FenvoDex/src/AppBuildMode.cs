using AppFrameWork;

namespace FenvoDex
{
    /// <summary>
    /// The framework mode FenvoDex compares FWAppObj.AppMode with: assembling an application
    /// (choosing panels, importing test lists) is the framework's developer mode.
    /// </summary>
    public static class AppBuildMode
    {
        public const AppMode AppAssembly = AppMode.Developer;
    }
}
