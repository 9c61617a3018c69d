/*
 * Builds docking bars on a DevComponents DotNetBarManager, lays them out, and mirrors their
 * visibility in a menu of checkable items. AddDock wraps the caller's control in a
 * DockContainerItem inside a new Bar and registers that bar with the manager and the menu. It also
 * records the bar's size, side, order and reference settings in BarList, and SetLayoutForBars
 * later replays those records to dock every bar. Closing a bar is cancelled and turned into
 * hiding, and menu clicks hide or unhide bars, with Checked tracking visibility. The menu must be
 * supplied through PassMenuReference, and the lookup manager through PassDotNetManagerReference,
 * before bars are added or toggled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace AppFrameWork
{
    /// <summary>
    /// Holds two manager references. m_dnBarManager is used to build and lay out bars, and
    /// DockContainer is used to find bars by name when hiding or unhiding. They are the same object
    /// only if the caller passes the same manager to both.
    /// </summary>
    public class DockManager
    {
        /// <summary>
        /// Set by Initialize and replaced by every call to either AddDock overload, so layout
        /// always targets the manager passed in most recently.
        /// </summary>
        private DotNetBarManager m_dnBarManager = null;
        /// <summary>
        /// Last reference bar docked during the current SetLayoutForBars pass. Later bars without
        /// their own reference window dock beside it.
        /// </summary>
        private BRIVATRADockingWindow m_GlobalReferenceBar ;

        /// <summary>
        /// One record per bar created by the first AddDock overload. SetLayoutForBars reads these
        /// records, and the removal methods drop entries from the list.
        /// </summary>
        public List<BRIVATRADockingWindow> BarList = new List<BRIVATRADockingWindow>();
        /// <summary>
        /// Static, so every DockManager instance shares one hide/unhide menu. Each drop-down item
        /// is named after a bar, and its Checked state means the bar is shown.
        /// </summary>
        public static ToolStripMenuItem m_unhidemenu;

        /// <summary>
        /// Starts as a fresh manager with no bars, so hideform(string), unhide and obj_Click find
        /// nothing until PassDotNetManagerReference replaces it.
        /// </summary>
        public DevComponents.DotNetBar.DotNetBarManager DockContainer = new DotNetBarManager();

        public DotNetBarManager BarManager
        {
            get { return m_dnBarManager; }
        }

        /// <summary>
        /// m_dnBarManager starts null, so this (or an AddDock call) must come before
        /// SetLayoutForBars or any use of BarManager.
        /// </summary>
        public void Initialize(DevComponents.DotNetBar.DotNetBarManager manager)
        {
            m_dnBarManager = manager;
            m_dnBarManager.Style = eDotNetBarStyle.Office2007;
            // Torn-off bars get a caption grab handle through manager_BarTearOff.
            manager.BarTearOff += new EventHandler(manager_BarTearOff);
        }
        private void manager_BarTearOff(object sender, EventArgs e)
        {
            // The cast fails if the event sender is not a Bar; the failure is logged instead of
            // thrown.
            try
            {
                ((Bar)sender).GrabHandleStyle = eGrabHandleStyle.Caption;
            }
            catch(Exception ex)
            {
                AppFrameWork.FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "DockManager : manager_BarTearOff() -> ", ex);
            }
        }

        /// <summary>
        /// Provides functionality to set layout for the bars
        /// </summary>
        public void SetLayoutForBars()
        {
            // Suspending layout lets all bars be re-docked with one relayout at the end rather
            // than one per Dock call.
            BarManager.SuspendLayout = true;
            try
            {
                // Cleared so that each pass rebuilds the reference chain from scratch instead of
                // docking against the last reference bar of the previous pass.
                m_GlobalReferenceBar = null;

                // With both sizes set, both minimums are applied; with only one set, the other
                // minimum is 0; with both zero, the bar's minimums are left untouched. For Height
                // 200 and Width 0, the bar and its first item get MinimumSize (0, 200).
                foreach(BRIVATRADockingWindow dInfo in BarList)
                {
                    if(dInfo.Height != 0 & dInfo.Width != 0)
                    {
                        dInfo.WindowHandel.MinimumSize = new System.Drawing.Size(dInfo.Width, dInfo.Height);
                        // Items[0] is the DockContainerItem added by AddDock, so the content gets
                        // the same minimum as the bar.
                        dInfo.WindowHandel.Items[0].MinimumSize = new System.Drawing.Size(dInfo.Width, dInfo.Height);
                    }
                    else if(dInfo.Height != 0)
                    {
                        dInfo.WindowHandel.MinimumSize = new System.Drawing.Size(0, dInfo.Height);
                        dInfo.WindowHandel.Items[0].MinimumSize = new System.Drawing.Size(0, dInfo.Height);
                    }
                    else if(dInfo.Width != 0)
                    {
                        dInfo.WindowHandel.MinimumSize = new System.Drawing.Size(dInfo.Width, 0);
                        dInfo.WindowHandel.Items[0].MinimumSize = new System.Drawing.Size(dInfo.Width, 0);
                    }
                }

                // LINQ orderby is a stable sort, so bars that share a BarIndex keep their BarList
                // order.
                var sortedBarList = from i in BarList orderby i.BarIndex ascending select i;

                foreach(BRIVATRADockingWindow dInfo in sortedBarList)
                {
                    // Reference bars form a chain. The first one fills the document area, and each
                    // later one docks on its own WindowDockSide of the previous reference bar and
                    // then becomes the new anchor.
                    if(dInfo.IsReferenceBar)
                    {
                        if(m_GlobalReferenceBar == null)
                        {
                            // Example: A (reference, index 0) fills the center, B (index 1, Right)
                            // docks right of A, and C (reference, index 2, Bottom) docks below A
                            // and anchors all bars with higher indexes.
                            m_dnBarManager.FillDockSite.GetDocumentUIManager().Dock(dInfo.WindowHandel);
                        }
                        else
                            m_dnBarManager.FillDockSite.GetDocumentUIManager().Dock(m_GlobalReferenceBar.WindowHandel, dInfo.WindowHandel, dInfo.WindowDockSide);

                        m_GlobalReferenceBar = dInfo;
                    }
                    else
                    {
                        // Bars sorted before the first reference bar have no anchor yet, so they
                        // dock next to their own reference window or onto the edge site for their
                        // side.
                        if(m_GlobalReferenceBar == null)
                        {
                            if(dInfo.ReferenceWindowForDocking != null)
                            {
                                // Docks through the reference window's own site, which may be an
                                // edge site rather than the fill site.
                                dInfo.ReferenceWindowForDocking.DockedSite.GetDocumentUIManager().Dock(dInfo.ReferenceWindowForDocking,
                                    dInfo.WindowHandel, dInfo.WindowDockSide);
                            }
                            else
                            {
                                // Each of the four edge sides docks onto its matching site; any
                                // other side value floats the bar instead.
                                if(dInfo.WindowDockSide == eDockSide.Bottom)
                                    m_dnBarManager.BottomDockSite.GetDocumentUIManager().Dock(dInfo.WindowHandel);
                                else if(dInfo.WindowDockSide == eDockSide.Top)
                                    m_dnBarManager.TopDockSite.GetDocumentUIManager().Dock(dInfo.WindowHandel);
                                else if(dInfo.WindowDockSide == eDockSide.Left)
                                    m_dnBarManager.LeftDockSite.GetDocumentUIManager().Dock(dInfo.WindowHandel);
                                else if(dInfo.WindowDockSide == eDockSide.Right)
                                    m_dnBarManager.RightDockSite.GetDocumentUIManager().Dock(dInfo.WindowHandel);
                                else
                                    m_dnBarManager.Float(dInfo.WindowHandel);
                            }
                        }
                        else if(dInfo.ReferenceWindowForDocking != null)
                        {
                            // Once a chain exists, an explicit reference window takes precedence
                            // over the chain anchor, and docking goes through the fill site.
                            m_dnBarManager.FillDockSite.GetDocumentUIManager().Dock(dInfo.ReferenceWindowForDocking, dInfo.WindowHandel,
                                dInfo.WindowDockSide);
                        }
                        else
                        {
                            m_dnBarManager.FillDockSite.GetDocumentUIManager().Dock(m_GlobalReferenceBar.WindowHandel,
                                dInfo.WindowHandel, dInfo.WindowDockSide);
                        }
                    }

                    // Applied to every bar after it is placed, replacing the ResizeHandle style
                    // that AddDock set. Size is then recalculated and the bar repainted.
                    dInfo.WindowHandel.GrabHandleStyle = eGrabHandleStyle.Caption;
                    dInfo.WindowHandel.RecalcSize();
                    dInfo.WindowHandel.Refresh();

                    // Hidden only after it has been docked. hideform unchecks the bar's menu item
                    // and leaves auto-hidden bars as they are.
                    if(dInfo.IsVisible == false)
                        hideform(dInfo.WindowHandel);                  
                }

                //To set the position of the status bar
                if(BarManager.Bars["StatusLogger"] != null)
                {
                    // Any bar named StatusLogger in the manager, whether or not it is in BarList,
                    // is docked last at the bottom with hash grab handles and height 100,
                    // overriding its earlier placement.
                    Bar obj = BarManager.Bars["StatusLogger"];
                    m_dnBarManager.BottomDockSite.GetDocumentUIManager().Dock(obj);
                    obj.GrabHandleStyle = eGrabHandleStyle.Hashes;
                    m_dnBarManager.BottomDockSite.GetDocumentUIManager().SetBarHeight(obj, 100);
                }

                // Layout suspension is also cleared in the finally block below, so it is cleared
                // even when an exception occurs; the catch logs the exception.
                BarManager.SuspendLayout = false;
            }
            catch(Exception ex)
            {
                // Logged, not rethrown, so bars placed before the failure stay where they are.
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "SetLayoutForBars " + ex.ToString());
            }
            finally
            {
                BarManager.SuspendLayout = false;
            }
        }

        /// <summary>
        /// Provides functionality of docking a new window inside Main Windows
        /// </summary>
        /// <param name="barManager">Dot net manager</param>
        /// <param name="FormName">Name of the form (docking window)</param>
        /// <param name="DockSide">Dock side of the window</param>
        /// <param name="BarHeight">Height of the Bar<default = 0></param>
        /// <param name="BarWidth">Width of the Bar<default = 0></param>
        /// <param name="IsVisible">Set whether the dock should be visisble or not<Default = true></param>
        /// <param name="DockContent">Passed control (the UC which is need to be added as Dock - DotNetBAr)</param>
        public BRIVATRADockingWindow AddDock(DotNetBarManager barManager, string FormName, eDockSide DockSide, int BarIndex, bool IsReferenceBar,
            int BarHeight = 0, int BarWidth = 0, bool IsVisible = true, Control DockContent = null, Bar ReferenceBar = null)
        {
            Bar windowHandle = new Bar();
            BRIVATRADockingWindow dInfo = new BRIVATRADockingWindow();

            try
            {
                // Overwrites the manager set by Initialize, so SetLayoutForBars and BarManager use
                // whichever manager was passed last.
                m_dnBarManager = barManager;

                // An existing bar with the same name is removed first, so the name stays unique in
                // the manager. Its BarList entry is dropped too; its menu item is left in place.
                if(m_dnBarManager.Bars[FormName] != null)
                {
                    Bar oldBar = m_dnBarManager.Bars[FormName];
                    BarList.RemoveAll(b => b.WindowHandel == oldBar);
                    m_dnBarManager.RemoveBar(oldBar);
                }

                // These handlers keep the caption style and drive floating and relayout.
                // DoubleClickBehavior None leaves double-click handling to
                // windowHandle_DoubleClick.
                windowHandle.TabStripStyleChanged += new EventHandler(windowHandle_TabStripStyleChanged);
                windowHandle.DoubleClick += new EventHandler(windowHandle_DoubleClick);
                windowHandle.BarDock += new EventHandler(windowHandle_BarDock);
                windowHandle.DoubleClickBehavior = eDoubleClickBarBehavior.None;
                windowHandle.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
                windowHandle.BarUndock += new EventHandler(windowHandle_BarUndock);
                windowHandle.AutoSyncBarCaption = true;
                windowHandle.LayoutType = eLayoutType.DockContainer;
                windowHandle.AutoHideAnimationTime = 0;
                windowHandle.Stretch = true;
                windowHandle.CanHide = true;
                // This later assignment is the style that stays in effect on the bar.
                windowHandle.Style = eDotNetBarStyle.VS2005;
                windowHandle.ColorScheme.BarDockedBorder = Color.Maroon;
                windowHandle.ColorScheme.BarFloatingBorder = Color.Maroon;
                windowHandle.ColorScheme.BarBackground = Color.Maroon;
                windowHandle.ColorScheme.BarBackground2 = Color.Maroon;
                windowHandle.ColorScheme.DockSiteBackColor = Color.FromArgb(229, 229, 216);
                windowHandle.ColorScheme.DockSiteBackColor2 = Color.FromArgb(229, 229, 216);
                windowHandle.ColorScheme.BarCaptionBackground = Color.Gray;
                windowHandle.ColorScheme.BarCaptionBackground2 = Color.FromArgb(229, 229, 216);
                windowHandle.ColorScheme.BarCaptionInactiveBackground = Color.FromArgb(229, 229, 216);
                windowHandle.ColorScheme.BarCaptionInactiveBackground2 = Color.FromArgb(229, 229, 216);
                windowHandle.ColorScheme.BarCaptionInactiveText = Color.Maroon;
                windowHandle.ColorScheme.BarCaptionText = Color.Maroon;
                // Replaced by Caption once the bar docks or SetLayoutForBars runs.
                windowHandle.GrabHandleStyle = eGrabHandleStyle.ResizeHandle;
                windowHandle.CanCustomize = true;
                windowHandle.CanDockBottom = true;
                windowHandle.CanDockDocument = true;
                windowHandle.CanDockLeft = true;
                windowHandle.CanDockRight = true;
                windowHandle.CanDockTop = true;
                windowHandle.CanDockTab = true;
                windowHandle.AutoHide = false;
                windowHandle.BarType = eBarType.DockWindow;
                // windowHandle_Closing cancels the close and hides the bar, so the close button
                // never removes it from the manager.
                windowHandle.Closing+=new DotNetBarManager.BarClosingEventHandler(windowHandle_Closing);
                windowHandle.Name = FormName;

                // The single container item holds the content control; the rest of the class
                // addresses it as Items[0].
                DockContainerItem objDockContainer = new DockContainerItem();
                objDockContainer.Text = FormName;
                objDockContainer.Name = FormName;
                windowHandle.Name = FormName;
                

                windowHandle.Items.Add(objDockContainer);
                // Parent is set only once the item is in the bar's Items, so this line must follow
                // the Add.
                objDockContainer.Size = objDockContainer.Parent.Size;
                Panel newPanel = new Panel();

                if (DockContent != null)
                {
                    // Fill docking makes the caller's control follow the container's size.
                    DockContent.Dock = DockStyle.Fill;
                    objDockContainer.Control = DockContent;
                }
                else
                    objDockContainer.Control = newPanel;
                
                barManager.Bars.Add(windowHandle);

                // Sizes are stored only when at least one is nonzero. A zero in either leaves that
                // minimum untouched in SetLayoutForBars.
                if(BarHeight != 0 || BarWidth != 0)
                {
                    dInfo.Height = BarHeight;
                    dInfo.Width = BarWidth;
                }

                dInfo.IsVisible = IsVisible;
                dInfo.WindowHandel = windowHandle;
                dInfo.IsReferenceBar = IsReferenceBar;
                dInfo.WindowDockSide = DockSide;
                dInfo.BarIndex = BarIndex;
                dInfo.ReferenceWindowForDocking = ReferenceBar;

                BarList.Add(dInfo);

                // Adds a checked menu item unless one with this name already exists. If
                // m_unhidemenu is null, the failure is logged inside AddItemsToUnhideMenu and this
                // method carries on.
                AddItemsToUnhideMenu(FormName);
                objDockContainer.Control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                // Docked into the document area right away; SetLayoutForBars later moves the bar
                // according to its BarList record.
                barManager.FillDockSite.GetDocumentUIManager().Dock(windowHandle);
            }
            catch(Exception Ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "AddDock " + Ex.ToString());
            }

            // Returned even when an exception was caught partway. In that case the record may be
            // only partly filled and not in BarList.
            return dInfo;
        }

        private void windowHandle_TabStripStyleChanged(object sender, EventArgs e)
        {
            ((Bar)sender).GrabHandleStyle = eGrabHandleStyle.Caption;
        }

        /// <summary>
        /// A docked bar is floated, sized to the bounds of the screen it is on, and moved to (0,
        /// 0). For a floating bar, SetLayoutForBars re-docks every bar, which restores the whole
        /// layout.
        /// </summary>
        private void windowHandle_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                Bar windowHand = (Bar)sender;

                if(windowHand.Docked == true)
                {
                    BarManager.Float(windowHand);
                    windowHand.SetSize(Screen.FromControl(windowHand).Bounds.Size);
                    windowHand.Location = new Point(0, 0);
                }
                else
                {
                    SetLayoutForBars();
                }
            }
            catch(Exception Ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "windowHandle_DoubleClick " + Ex.ToString());
            }
        }

        ////
        ////This function is added to get the reference of a docked control
        /// Modified - whenever a new control is being added to dock manager, there is a posibility that it will be the
        /// same name as some already existing one, in that case, the first control found will be passed.
        ////
        public Control GetControlFromDock(string strBarName, string strControlName)
        {
            //will return the control with the name strControlName in the bar strBarName  

            Bar objBar = GetBar(strBarName);
            if(objBar == null)
            {
                return null;
            }

            // Only the bar's direct child controls are searched, by exact, case-sensitive name.
            IList<Control> matchedControl = (from Control ctrl in objBar.Controls
                                             where ctrl.Name == strControlName
                                             select ctrl).ToList();

            if(matchedControl != null)
            {
                // Exactly one match is returned; no match, or more than one, gives null.
                if(matchedControl.Count == 1)
                {
                    return matchedControl[0];
                }
            }
            return null;
        }
        ////
        ////This function is added to float a window in mainwindow
        ////
        public void FloatDock(string strBarName, System.Drawing.Point initialLocation)
        {
            if(BarList == null)
            {
                return;
            }
            int iCount = -1;
            // Names are compared upper-cased and trimmed, so " Output " matches "output", and the
            // first match in BarList wins.
            for(int i = 0; i < BarList.Count; i++)
            {
                if(FWAppObj.FWHost.DockManager.BarList[i].WindowHandel.Name.ToUpper().Trim() == strBarName.ToUpper().Trim())
                {
                    iCount = i;
                    break;
                }
            }

            if(iCount == -1)
            {
                return;
            }

            // Floats the bar at initialLocation. Bars made by the second AddDock overload are not
            // in BarList, so this method cannot find them.
            FWAppObj.FWHost.DockManager.BarManager.Float((FWAppObj.FWHost.DockManager.BarList[iCount].WindowHandel), initialLocation);
        }
        ////
        ////This function is added to get bar by name
        ////
        public Bar GetBar(string strBarName)
        {
            if(BarList == null)
            {
                return null;
            }

            // Uses the same trimmed, case-insensitive match as FloatDock and finds only bars
            // recorded in BarList. A null name throws NullReferenceException.
            for(int i = 0; i < BarList.Count; i++)
            {
                if(FWAppObj.FWHost.DockManager.BarList[i].WindowHandel.Name.ToUpper().Trim() == strBarName.ToUpper().Trim())
                {
                    return FWAppObj.FWHost.DockManager.BarList[i].WindowHandel;
                }
            }
            return null;
        }
        ////
        ////This function is added to check a bar exist  by name
        ////
        public bool IsBarExist(string strBarName)
        {
            if(BarList == null)
            {
                return false;
            }

            bool bRetVal = false;
            // Returns true on the first name match; otherwise bRetVal stays false.
            for(int i = 0; i < BarList.Count; i++)
            {
                if(FWAppObj.FWHost.DockManager.BarList[i].WindowHandel.Name.ToUpper().Trim() == strBarName.ToUpper().Trim())
                {
                    return true;
                }
            }
            return bRetVal;
        }
        ////
        ////This function is added to change dock name
        ////
        public void ChangeDockName(string strOriginalName, string strNewName)
        {
            // An original name that is not found leaves everything unchanged.
            if(FWAppObj.FWHost.DockManager.IsBarExist(strOriginalName))
            {
                Bar objBar = GetBar(strOriginalName);
                // Both Text and Name change, so later GetBar and menu-key lookups must use the new
                // name.
                objBar.Text = strNewName;
                objBar.Name = strNewName;

                for(int i = 0; i < FWAppObj.FWHost.DockManager.BarList.Count; i++)
                {
                    if(FWAppObj.FWHost.DockManager.BarList[i].WindowHandel == objBar)
                    {
                        FWAppObj.FWHost.DockManager.BarList[i].WindowHandel.Name = strNewName;
                        FWAppObj.FWHost.DockManager.BarList[i].WindowHandel.Text = strNewName;
                    }
                }
               
                if(m_unhidemenu != null)
                for(int i = 0; i < m_unhidemenu.DropDownItems.Count; i++)
                {
                    // Menu items are matched by Text. Both Text and Name are renamed so that
                    // RemoveByKey and MenuItemManager find the item under the new name.
                    if(m_unhidemenu.DropDownItems[i].Text == strOriginalName)
                    {
                        m_unhidemenu.DropDownItems[i].Text = strNewName;
                        m_unhidemenu.DropDownItems[i].Name = strNewName;
                    }

                }

                for(int i = 0; i < BarList.Count; i++)
                {
                    if(BarList[i].WindowHandel == objBar)
                    {
                        BarList[i].WindowHandel.Name = strNewName;
                        BarList[i].WindowHandel.Text = strNewName;
                        // With no selected container item, unhide is called first; it looks the
                        // bar up in DockContainer under the new name.
                        if(BarList[i].WindowHandel.SelectedDockContainerItem == null)
                        {
                            unhide(strNewName);
                        }
                        BarList[i].WindowHandel.SelectedDockContainerItem.Text = strNewName;
                    }

                }
            }
        }
        /// <summary>
        /// Builds and registers a bar and a menu item, but adds no BarList record and does not dock
        /// the bar. It also neither replaces an existing bar of the same name nor catches
        /// exceptions, so the caller must place the returned Bar.
        /// </summary>
        public Bar AddDock(DotNetBarManager barManager, string FormName, Control DockContent = null)
        {

            m_dnBarManager = barManager;
            Bar windowHandle = new Bar();
            windowHandle.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            windowHandle.BarDock += new EventHandler(windowHandle_BarDock);
            windowHandle.BarUndock += new EventHandler(windowHandle_BarUndock);
            windowHandle.GrabHandleStyle = eGrabHandleStyle.Caption;
            windowHandle.AutoSyncBarCaption = true;
            windowHandle.LayoutType = eLayoutType.DockContainer;
            windowHandle.AutoHideAnimationTime = 0;
            windowHandle.Stretch = true;
            windowHandle.CanHide = true;
            windowHandle.Style = eDotNetBarStyle.VS2005;
            windowHandle.ColorScheme.BarDockedBorder = Color.Maroon;
            windowHandle.ColorScheme.BarFloatingBorder = Color.Maroon;
            windowHandle.ColorScheme.BarBackground = Color.Maroon;
            windowHandle.ColorScheme.BarBackground2 = Color.Maroon;
            windowHandle.ColorScheme.DockSiteBackColor = Color.FromArgb(229, 229, 216);
            windowHandle.ColorScheme.DockSiteBackColor2 = Color.FromArgb(229, 229, 216);
            windowHandle.ColorScheme.BarCaptionBackground = Color.Gray;
            windowHandle.ColorScheme.BarCaptionBackground2 = Color.FromArgb(229, 229, 216);
            windowHandle.ColorScheme.BarCaptionInactiveBackground = Color.FromArgb(229, 229, 216);
            windowHandle.ColorScheme.BarCaptionInactiveBackground2 = Color.FromArgb(229, 229, 216);
            windowHandle.ColorScheme.BarCaptionInactiveText = Color.Maroon;
            windowHandle.ColorScheme.BarCaptionText = Color.Maroon;
            windowHandle.GrabHandleStyle = eGrabHandleStyle.ResizeHandle;
            windowHandle.CanCustomize = true;
            windowHandle.CanDockBottom = true;
            windowHandle.CanDockDocument = true;
            windowHandle.CanDockLeft = true;
            windowHandle.CanDockRight = true;
            windowHandle.CanDockTop = true;
            windowHandle.CanDockTab = true;
            windowHandle.AutoHide = false;
            windowHandle.BarType = eBarType.DockWindow;

            windowHandle.Closing+= new DotNetBarManager.BarClosingEventHandler(windowHandle_Closing);
            windowHandle.Name = FormName;
            DockContainerItem objDockContainer = new DockContainerItem();
            objDockContainer.Text = FormName;
            objDockContainer.Name = FormName;
            windowHandle.Name = FormName;

            windowHandle.Items.Add(objDockContainer);
            objDockContainer.Size = objDockContainer.Parent.Size;
            Panel newPanel = new Panel();

            if (DockContent != null)
            {
                // The content is sized to the container once rather than fill-docked; the
                // four-side anchor set below lets it follow later resizes.
                DockContent.Size = objDockContainer.Size;
                objDockContainer.Control = DockContent;
            }
            else
                objDockContainer.Control = newPanel;
            barManager.Bars.Add(windowHandle);
            AddItemsToUnhideMenu(FormName);
            objDockContainer.Control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // Caption overrides the ResizeHandle set above, because a bar outside BarList is never
            // styled by SetLayoutForBars.
            windowHandle.GrabHandleStyle = eGrabHandleStyle.Caption;

            return windowHandle;
        }

        /// <summary>
        /// A failed cast is swallowed without logging.
        /// </summary>
        private void windowHandle_BarDock(object sender, EventArgs e)
        {
            try
            {
                Bar windowHandle = (Bar)sender;
                windowHandle.GrabHandleStyle = eGrabHandleStyle.Caption;
            }
            catch(Exception)
            {
            }
        }
        /// <summary>
        /// Copies the bars into a list first because RemoveBar changes the Bars collection during
        /// iteration. Each removed bar's BarList entry is dropped with it.
        /// </summary>
        public void ClearDockWindow()
        {
            if(BarManager != null)
            {
                if(BarManager.Bars != null)
                {
                    List<Bar> lstBar = new List<Bar>();
                    for(int i = 0; i < BarManager.Bars.Count; i++)
                    {
                        lstBar.Add(BarManager.Bars[i]);
                    }
                    for(int i = 0; i < lstBar.Count; i++)
                    {
                        // Removes every bar in BarManager, including bars that are not in BarList.
                        // Menu items are removed by the bar's Name.
                        BarManager.RemoveBar(lstBar[i]);
                        if(m_unhidemenu != null)
                            m_unhidemenu.DropDownItems.RemoveByKey(lstBar[i].Name);
                        BarList.RemoveAll(b => b.WindowHandel == lstBar[i]);
                    }
                    lstBar = null;
                }
            }
        }

        /// <summary>
        /// Disables the menu item only when the bar is recorded in BarList. A null m_unhidemenu
        /// throws inside the try and is logged.
        /// </summary>
        public void DisableDockWindow(string strBarName)
        {
            try
            {
                Bar bar = GetBar(strBarName);

                if(bar != null)
                {
                    foreach (ToolStripItem item in m_unhidemenu.DropDownItems)
                    {
                        if(item.Name == strBarName)
                        { item.Enabled = false; }
                    }
                }

            }
            catch(Exception Ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "DisableDockWindow " + Ex.ToString());
            }
        }

        /// <summary>
        /// Same as DisableDockWindow, but re-enables the menu item.
        /// </summary>
        public void EnableDockWindow(string strBarName)
        {
            try
            {
                Bar bar = GetBar(strBarName);

                if(bar != null)
                {
                    foreach (ToolStripItem item in m_unhidemenu.DropDownItems)
                    {
                        if(item.Name == strBarName)
                        { item.Enabled = true; }
                    }
                }

            }
            catch(Exception Ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "EnableDockWindow " + Ex.ToString());
            }
        }

        public void RemoveDockWindow(Bar DockToRemove)
        {
            try
            {
                // When called off the UI thread, the removal is marshalled onto the bar's thread
                // with Invoke, which blocks until it finishes. Both branches do the same work.
                if(DockToRemove.InvokeRequired)
                {
                    DockToRemove.Invoke((MethodInvoker)delegate
                    {
                        BarManager.RemoveBar(DockToRemove);
                        if(m_unhidemenu != null)
                            m_unhidemenu.DropDownItems.RemoveByKey(DockToRemove.Name);
                        // BarList entries are matched by Name rather than by reference, and only
                        // the first match is removed; the break stops the loop before the list
                        // shifts under it.
                        for (int i = 0; i < BarList.Count; i++)
                        {
                            if (BarList[i].WindowHandel!=null)
                            {
                                if (BarList[i].WindowHandel.Name == DockToRemove.Name)
                                {
                                    BarList.Remove(BarList[i]);
                                    break;
                                }
                            } 
                        }
                    });
                }
                else
                {
                    BarManager.RemoveBar(DockToRemove);
                    if(m_unhidemenu != null)
                        m_unhidemenu.DropDownItems.RemoveByKey(DockToRemove.Name);
                    // Same name-based removal of the first matching BarList entry as in the
                    // invoked branch.
                    for(int i = 0; i < BarList.Count; i++)
                    {
                        if(BarList[i].WindowHandel != null)
                        {
                            if(BarList[i].WindowHandel.Name == DockToRemove.Name)
                            {
                                BarList.Remove(BarList[i]);
                                break;
                            }
                        }
                    }
                }
            }
            catch(Exception Ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "RemoveDockWindow " + Ex.ToString());
            }
        }
        /// <summary>
        /// Every undocked bar, both the bar and its content item, is reset to 330 by 250 regardless
        /// of the size it had while docked.
        /// </summary>
        private void windowHandle_BarUndock(object sender, EventArgs e)
        {
            Bar windowHandle = (Bar)sender;
            windowHandle.Items[0].Size = new System.Drawing.Size(330, 250);
            windowHandle.Size = new System.Drawing.Size(330, 250);
            windowHandle.RecalcSize();
        }

        /// <summary>
        /// Cancelling the close keeps the bar in the manager. Instead it is hidden and its menu
        /// item unchecked, so the menu can bring it back.
        /// </summary>
        public void windowHandle_Closing(object sender,DevComponents.DotNetBar.BarClosingEventArgs e)
        {
            e.Cancel = true;
            hideform((DevComponents.DotNetBar.Bar)sender);
        }

        /// <summary>
        /// Must be called before AddDock and the hide/unhide methods, which all read m_unhidemenu.
        /// Because the field is static, this changes the menu for every instance.
        /// </summary>
        public void PassMenuReference(ToolStripMenuItem MenuReference)
        {
            m_unhidemenu = MenuReference;
        }

        /// <summary>
        /// Unlike DisableDockWindow, this does not consult BarList and has no try, so a null menu
        /// throws to the caller. The foreach cast needs every drop-down item to be a
        /// ToolStripMenuItem.
        /// </summary>
        public void DisableUnhideMenuItem( string menuItemName)
        {
            if (m_unhidemenu.DropDownItems.ContainsKey(menuItemName))
            {
                foreach (ToolStripMenuItem item in m_unhidemenu.DropDownItems)
                {
                    if (item.Name == menuItemName)
                    {
                        item.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Same as DisableUnhideMenuItem, but sets Enabled back to true.
        /// </summary>
        public void EnableUnhideMenuItem(string menuItemName)
        {
            if (m_unhidemenu.DropDownItems.ContainsKey(menuItemName))
            {
                foreach (ToolStripMenuItem item in m_unhidemenu.DropDownItems)
                {
                    if (item.Name == menuItemName)
                    {
                        item.Enabled = true;
                    }
                }
            }
        }
        /// <summary>
        /// From here on, name lookups in hideform(string), unhide and obj_Click use this manager,
        /// and its BarClosing event is routed to DockContainer_BarClosing.
        /// </summary>
        public void PassDotNetManagerReference(DotNetBarManager dotNetBarManagerReference)
        {
            DockContainer = dotNetBarManagerReference;
            DockContainer.BarClosing+=new DotNetBarManager.BarClosingEventHandler(DockContainer_BarClosing);
        }

        /// <summary>
        /// Manager-level version of windowHandle_Closing, with the same cancel-and-hide behavior.
        /// </summary>
        public void DockContainer_BarClosing(object sender, DevComponents.DotNetBar.BarClosingEventArgs e)
        {
            e.Cancel = true;
            hideform((DevComponents.DotNetBar.Bar)sender);
        }

        /// <summary>
        /// Items start Checked because new bars start shown. If an item with the same name exists,
        /// it is kept and the new one is discarded, so its click handler is not attached twice.
        /// </summary>
        public void AddItemsToUnhideMenu(string Name)
        {
            try
            {
                ToolStripMenuItem objitem;
                objitem = new ToolStripMenuItem(Name);
                objitem.Name = Name;
                objitem.Checked = true;
                objitem.Click+=new EventHandler(obj_Click);
                if(!m_unhidemenu.DropDownItems.ContainsKey(objitem.Name))
                {
                    m_unhidemenu.DropDownItems.Add(objitem);
                }
               
            }
            catch(Exception Ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "AddItemsToUnhideMenu " + Ex.ToString());
            }
        }

        public void obj_Click(object sender, EventArgs e)
        {
            try
            {
                // ToolStripItem.ToString returns the item's Text, which is the bar name set by
                // AddItemsToUnhideMenu or ChangeDockName.
                string formname = sender.ToString();

                // Checked is read before anything changes it. Unchecked means the bar is hidden,
                // so it is shown; checked means shown, so every DockContainer bar with that name
                // is hidden. hideform and unhide then flip Checked through MenuItemManager.
                if (!((ToolStripMenuItem)sender).Checked)
                {
                    unhide(formname);
                }
                else
                {
                    foreach (DevComponents.DotNetBar.Bar bar in DockContainer.Bars)
                    {
                        string barName = bar.Name.ToString();
                        if (barName == formname)
                            hideform(bar);
                    }
                }
            }
            catch(Exception Ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "obj_Click " + Ex.ToString());
            }
        }

        public void hideform(DevComponents.DotNetBar.Bar FormToHide)
        {
            try
            {
                // Auto-hidden bars are left alone. Otherwise the bar and its first item are hidden
                // and the menu item unchecked.
                if (!FormToHide.AutoHide)
                {
                    FormToHide.Visible = false;
                    FormToHide.Items[0].Visible = false;
                    MenuItemManager(FormToHide.Name, "Uncheck");
                }
            }
            catch(Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "hideform " + ex.ToString());
            }
        }

        /// <summary>
        /// Looks bars up in DockContainer rather than BarManager, by exact, case-sensitive name,
        /// and hides every match.
        /// </summary>
        public void hideform(string formname)
        {
            foreach (DevComponents.DotNetBar.Bar bar in DockContainer.Bars)
            {
                if (bar.Name == formname)
                {
                    try
                    {
                        bar.Items[0].Visible = false;
                        bar.Visible = false;
                        bar.Items[0].Refresh();
                        MenuItemManager(formname, "Uncheck");
                    }
                    catch (Exception ex)
                    {
                        FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "hideform " + ex.ToString());
                    }
                }
            }
        }
        
        public void unhide(string formname)
        {
            foreach (DevComponents.DotNetBar.Bar bar in DockContainer.Bars)
            {
                if (bar.Name == formname )
                {
                    try
                    {
                        // Bars without items are skipped, and their menu item state stays as it
                        // was.
                        if (bar.Items.Count > 0)
                        {
                            bar.Items[0].Visible = true;

                            // Modified - when the bar is unhidden from menu, the window distorts and some portion of the window bar cut off and
                            // we cannot see the close, tear off and help button as they fall inside the window.Refresh() will help to fix
                            // this problem which is occuring because the bar is not visible when the mainwindow is loaded

                            bar.Visible = true;

                            bar.Items[0].Refresh();
                            // Refreshing the bar also, so that window retains its size
                            bar.Refresh();
                            // The caption style is reapplied on every unhide, as SetLayoutForBars
                            // does after docking.
                            bar.GrabHandleStyle = eGrabHandleStyle.Caption;

                            MenuItemManager(formname, "Check");
                        }
                    }
                    catch (Exception ex)
                    {
                        FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "unhide " + ex.ToString());
                    }

                }
            }
        }
        /// <summary>
        /// Option is a plain string: "Check", "Uncheck" or "Disabel" (spelled as here), and any
        /// other value does nothing. The foreach casts each drop-down item to ToolStripMenuItem, so
        /// any other item type throws InvalidCastException, and a null menu throws
        /// NullReferenceException.
        /// </summary>
        public void MenuItemManager(string ItemName, string Option)
        {
            switch (Option)
            {
                case "Check":
                    foreach (ToolStripMenuItem item in m_unhidemenu.DropDownItems)
                    {
                        if (ItemName == item.Name)
                        {
                            item.Checked = true;
                        }
                    }
                    break;
                case "Uncheck":
                    foreach (ToolStripMenuItem item in m_unhidemenu.DropDownItems)
                    {
                        if (ItemName == item.Name)
                        {
                            item.Checked = false;
                        }
                    }
                    break;
                case "Disabel":
                    foreach (ToolStripMenuItem item in m_unhidemenu.DropDownItems)
                    {
                        if (ItemName == item.Name)
                        {
                            item.Enabled = false;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
