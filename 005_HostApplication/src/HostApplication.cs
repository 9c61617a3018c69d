using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using AppFrameWork;
using AppFrameWork.ProjectInfo;
using BRIVATRA.Server;
using System.Collections.Concurrent;

namespace HostApplication
{
    #region HostProperty
    /// <summary>Defines the store indexes for host properties.</summary>
    public enum HostPropertyItem
    {
        /// <summary>
        /// Values serve as store indexes, starting at zero.
        /// </summary>
        ACTIVE_APP = 0,
        /// <summary>
        /// NONE follows the last real index, so it equals the count of real items.
        /// </summary>
        NONE
    }
    
    #endregion

    #region Delegate
    /// <summary>A user's delegate for RxTESTErrorCallback</summary> 
    public delegate void DelegateOnProcessComplete();
    /// <summary>A user's delegate for RxTESTStatusCallback</summary> 
    public delegate void DelegateStatus();
    #endregion

   
}
