/*
 * Shows the outcome of one PCIe receiver decode in a WinForms user control. The top group holds a
 * colored status label, the waveform path, the decoded and electrical transition times and three
 * buttons; below it is a list with one row per packet. Callers call SetRunning, which clears the
 * list, and then UpdateDecodeResult from any thread, which marshals to the UI thread, requires at
 * least one TS1 packet, finds the row nearest the protocol transition time and fills the list;
 * SetWaiting resets the labels. The highlighted row index and both image paths are kept in fields
 * for the button click handlers, and a SendMessage helper can set the state of the list's groups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PCIECEM6RxTestPlugin.Protocols;

namespace PCIECEM6RxTestPlugin.Controls
{
    /// <summary>
    /// Displays information on the decoded results
    /// </summary>
    public class DecoderView : UserControl
    {
        /// <summary>
        /// The seven columns are time, type, the four TS1 equalization values and data;
        /// PopulateDecodeView supplies each row's sub-items in that same order.
        /// </summary>
        private System.Windows.Forms.ListView listViewDecode;
        private System.Windows.Forms.GroupBox groupBoxStatus;
        private System.Windows.Forms.Label labelDecodePath;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelDecoder;
        private System.Windows.Forms.Label labelDecodeStatus;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.Label labelTransTime;
        private System.Windows.Forms.Button buttonShowTime;
        /// <summary>
        /// Value label for the protocol time, filled by SetDecoderDisplayResult with either a
        /// formatted time or "(none)".
        /// </summary>
        private System.Windows.Forms.Label transitionTimeProtocol;
        private System.Windows.Forms.Label labelTransTimeElectrical;
        private System.Windows.Forms.Button buttonShowProtocolImage;
        private System.Windows.Forms.Button buttonShowElectricalImage;
        /// <summary>
        /// Value label for the electrical time, filled the same way as the protocol one.
        /// </summary>
        private System.Windows.Forms.Label transitionTimeElectrical;

        // this is used since the columns have been grouped, messing with the autosizing of the mixed content. i.e. you may have 2 packets and the full text for the hex data would not be showed
        #region Group Toggling

        public enum GroupState
        {
            // Fields...
            COLLAPSIBLE = 0x8,
            /// <summary>
            /// These values are written into LVGROUP.state; the mask set in SetGroupCollapse tells
            /// the list view to apply only that field.
            /// </summary>
            COLLAPSED = 0x1,
            EXPANDED = 0x0
        }

        /// <summary>
        /// Managed mirror of the native list-view group record; field order and types decide the
        /// marshaled layout, so reordering or retyping fields breaks the native call.
        /// </summary>
        public struct LVGROUP
        {
            // Fields...
            public int cbSize;
            public int mask;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string pszHeader;
            public int cchHeader;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string pszFooter;
            public int cchFooter;
            public int iGroupId;
            public int stateMask;
            public int state;
            public int uAlign;
        }

        /// <summary>
        /// Raw Win32 SendMessage import, used only to push group state into the list view's window
        /// handle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr window, int message, int wParam, IntPtr lParam);

        // Methods...
        private void SetGroupCollapse(GroupState state)
        {
            // Each pass builds a native LVGROUP whose group id and wParam both equal the loop
            // counter.
            for (int i = 0; i <= listViewDecode.Groups.Count; i++)
            {
                LVGROUP group = new LVGROUP();
                // The native side reads cbSize to learn the record size, so it must be the
                // marshaled size and not a managed estimate.
                group.cbSize = Marshal.SizeOf(group);
                group.state = (int)state;
                group.mask = 0x00000004; //LVGF_STATE  
                group.iGroupId = i;
                IntPtr nativeLvGroup = IntPtr.Zero;
                try
                {
                    // Unmanaged copy of the record, because SendMessage needs a native pointer for
                    // its lParam.
                    nativeLvGroup = Marshal.AllocHGlobal(group.cbSize);
                    Marshal.StructureToPtr(group, nativeLvGroup, true);
                    // The result is not checked; a rejected group simply keeps its old state.
                    int result = SendMessage(listViewDecode.Handle, 0x1000 + 147, i, nativeLvGroup);
                }
                catch (Exception exc)
                {
                    // Errors are only traced, so one failing group does not stop the loop over the
                    // others.
                    Trace.WriteLine(exc.Message + System.Environment.NewLine + exc.StackTrace);
                }
                finally
                {
                    // Runs after every pass; if allocation failed the pointer is still
                    // IntPtr.Zero, which FreeHGlobal ignores.
                    Marshal.FreeHGlobal(nativeLvGroup);
                }
            }
        }
        /// <summary>
        /// Row to highlight and scroll to; UpdateDecodeResultLocal sets it to -1 when no row was
        /// picked, and buttonShowTime_Click ignores negative values.
        /// </summary>
        private int TransitionIndex = 0;
        #endregion

        /// <summary>
        /// Sentinel time: any time at or above it is treated as unknown, shown as "(none)", and
        /// disables the transition search.
        /// </summary>
        private const double TimeUnknown = 9e+36;

        /// <summary>
        /// InitializeComponent never assigns this, so the null check in Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public DecoderView()
        {
            // Must run first, since it creates listViewDecode, which is used just below.
            InitializeComponent();

            // Sets the default icon
            var bmp = new Bitmap(78, 78);
            // Fills the bitmap with the window background color so the row icon blends into the
            // list.
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.FromKnownColor(KnownColor.Window));
            }

            // Every row created in PopulateDecodeView uses image index 0, which is this blank
            // bitmap.
            var imgList = new ImageList();
            imgList.Images.Add(bmp);
            listViewDecode.SmallImageList = imgList;
        }

        /// <summary>
        /// Get the path to the image corresponding to the electrical signal (optional)
        /// </summary>
        public string ElectricalImagePath { get; protected set; }

        /// <summary>
        /// Get the path to the image corresponding to the protocol
        /// </summary>
        public string ProtocolImagePath { get; protected set; }

        /// <summary>
        /// Sets the status to running
        /// </summary>
        public void SetRunning(string waveform)
        {
            //Update control state
            this.labelDecodeStatus.BackColor = System.Drawing.Color.Yellow;
            this.labelDecodeStatus.ForeColor = System.Drawing.Color.Black;
            // Unlike SetWaiting, this also clears the packet list, so stale rows never sit beside
            // a new running state.
            this.labelDecodeStatus.Text = "Running";
            this.labelDecodePath.Text = waveform;

            //Clear decode output
            this.listViewDecode.Items.Clear();

            // Repaints at once, so the change shows even while the UI thread stays busy until the
            // decode ends.
            this.Update();
        }

        /// <summary>
        /// Sets the status to waiting
        /// </summary>
        public void SetWaiting()
        {
            this.labelDecodeStatus.BackColor = System.Drawing.Color.LightGray;
            this.labelDecodeStatus.ForeColor = System.Drawing.Color.Black;
            this.labelDecodeStatus.Text = "Waiting...";
            // The list is left as is, so rows from the last decode stay visible while waiting.
            this.labelDecodePath.Text = "";

            this.Update();
        }

        /// <summary>
        /// Update the decode results (thread-safe)
        /// </summary>
        public void UpdateDecodeResult(
            bool success,
            IList<PCIEPacket> packets,
            double electricalTime,
            double protocolTime,
            string electricalImagePath = "",
            string protocolImagePath = "")
        {
            // Force failure if decode failed
            if (packets == null)
            {
                // A null list cannot be shown, so it takes the same failure path as an explicit
                // false.
                success = false;
            }

            // If updating from another thread...
            if (InvokeRequired)
            {
                // Invoke on UI thread
                this.Invoke((Action)delegate
                {
                    // Invoke blocks the calling thread until the UI thread has applied the whole
                    // update.
                    UpdateDecodeResultLocal(
                        success, 
                        packets, 
                        electricalTime, 
                        protocolTime,
                        electricalImagePath,
                        protocolImagePath);
                });
            }
            else
            {
                // Already on the UI thread, so the update runs directly.
                UpdateDecodeResultLocal(
                        success, 
                        packets, 
                        electricalTime, 
                        protocolTime,
                        electricalImagePath,
                        protocolImagePath);
            }
        }

        /// <summary>
        /// Update the decode results
        /// </summary>
        private void UpdateDecodeResultLocal(
            bool success, 
            IList<PCIEPacket> packets,
            double electricalTime,
            double protocolTime,
            string electricalImagePath = "",
            string protocolImagePath = "")
        {
            //Update the display
            if (success)
            {
                try
                {
                    // First and Last throw when no packet has type "ts1", and the cast throws if
                    // such a packet is not an OrderedSetTS1. Either one ends this try before any
                    // display change, and the catch shows the decode as failed.
                    var TS1A = ((OrderedSetTS1)packets
                        .First(p => p.PacketType.ToLower() == "ts1"));
                    var TS1B = ((OrderedSetTS1)packets
                        .Last(p => p.PacketType.ToLower() == "ts1"));

                    //If no precise match found for pulse time,
                    //find the packet with the closest start time to the pulse time
                    int TransitionIndex = -1;
                    // With an unknown protocol time no row is searched, so the index stays -1 and
                    // nothing is highlighted.
                    if(protocolTime < TimeUnknown)
                    {
                        // Exact match on the stored time; only a single match is accepted
                        // directly.
                        var atTime = packets.Where(pkt => pkt.AcquisitionTime == protocolTime);
                        TransitionIndex = atTime.Count() == 1 ? packets.IndexOf(atTime.Single()) : -1;
                        // Zero matches, several matches or a match at index 0 all fall through to
                        // the nearest-time search.
                        if (TransitionIndex <= 0)
                        {
                            // Starts at MaxValue so the first packet always becomes the first
                            // candidate.
                            var closestTime = double.MaxValue;
                            for (var index = 0; index < packets.Count(); index++)
                            {
                                // Example: packet times 1e-6, 3e-6 and 5e-6 with protocolTime
                                // 3.4e-6 give deltas 2.4e-6, 0.4e-6 and 1.6e-6, so index 1 is
                                // chosen.
                                var deltaTime = Math.Abs(packets[index].AcquisitionTime - protocolTime);// delta between packet time and trigger
                                // Strict comparison keeps the earliest packet when two deltas tie.
                                if (closestTime > deltaTime)
                                {
                                    closestTime = deltaTime;
                                    TransitionIndex = index;
                                }
                            }
                        }
                    } 
                    
                    // The local shadows the field, so the click handler sees the new index only
                    // from this assignment on.
                    this.TransitionIndex = TransitionIndex;
                    //Update results
                    SetDecoderDisplayResult(
                        success: success, 
                        electricalTime: electricalTime, 
                        protocolTime: protocolTime, 
                        electricalImagePath: electricalImagePath, 
                        protocolImagePath: protocolImagePath);

                    //Populate decode output
                    PopulateDecodeView(packets, TransitionIndex);
                }
                catch (Exception)
                {
                    // Any exception in the block above, including one from the display or list
                    // updates, ends in the failed state with an empty list.
                    SetDecoderDisplayResult(false);
                    ClearDecodeView();
                }
            }
            else
            {
                //Update results
                SetDecoderDisplayResult(false);
                ClearDecodeView();
            }

            // Forces the repaint even when called directly on a busy UI thread.
            this.Update();
        }

        /// <summary>
        /// Clear the decode output
        /// </summary>
        private void ClearDecodeView()
        {
            // Only the rows are removed; the TransitionIndex field keeps its last value.
            listViewDecode.Items.Clear();
        }

        /// <summary>
        /// Populate the decode output
        /// </summary>
        private void PopulateDecodeView(IList<PCIEPacket> packets, int transitionIndex)
        {
            // The designer-defined groups are turned off so all rows show as one flat list.
            listViewDecode.ShowGroups = false;
            // Rows are added in a single AddRange, in the same order as the packets, so a row
            // index equals its packet index.
            this.listViewDecode.Items.AddRange(
                packets.Select((p, i) =>
                {
                    // Time uses six decimals and a two-digit exponent, for example 1.5e-6 becomes
                    // 1.500000e-06; the four equalization cells stay empty for non-TS1 packets,
                    // and the data cell joins the PacketData elements with single spaces.
                    var listItm = new ListViewItem(new string[]
                    {
                        // TimeContent
                        p.AcquisitionTime.ToString("0.000000e00"),
                        // LayerContent
                        p.PacketType,
                        // CountContent
                        p.PacketType.ToLower() == "ts1" ?
                            ((OrderedSetTS1)p).EQPreset().ToString() : "",
                        p.PacketType.ToLower() == "ts1" ?
                            ((OrderedSetTS1)p).EQPrecursorCoefficient().ToString() : "",
                        p.PacketType.ToLower() == "ts1" ?
                            ((OrderedSetTS1)p).EQCursorCoefficient().ToString() : "",
                        p.PacketType.ToLower() == "ts1" ?
                            ((OrderedSetTS1)p).EQPostCursorCoefficient().ToString() : "",
                        // PayloadContent
                        string.Join(" ", p.PacketData) },
                        0);
                    // Index i comes from Select, so this matches the index worked out in
                    // UpdateDecodeResultLocal; -1 matches no row.
                    if(i == transitionIndex)
                    {
                        listItm.BackColor = Color.Yellow;
                    }
                    // Only the highlighted row gets a background color; the others keep the list
                    // default.
                    return listItm;
                }).ToArray());
        }

        /// <summary>
        /// Updates the decode results displayed on the GUI
        /// </summary>
        private void SetDecoderDisplayResult(
            bool success, 
            double electricalTime = TimeUnknown, 
            double protocolTime = TimeUnknown,
            string electricalImagePath = "",
            string protocolImagePath = "")
        {
            //Update control
            if (success)
            {
                //Store the image paths
                ElectricalImagePath = electricalImagePath;
                // The paths are stored only on success; after a failure the old values remain, but
                // the buttons that use them are hidden.
                ProtocolImagePath = protocolImagePath;

                //Update the label
                this.labelDecodeStatus.BackColor = Color.Green;
                this.labelDecodeStatus.ForeColor = Color.White;
                this.labelDecodeStatus.Text = "Decoded";
                // Each button's visibility and enabled state are set together, so a hidden button
                // is never left clickable.
                this.buttonShowTime.Visible = this.buttonShowTime.Enabled = true;
                this.buttonShowElectricalImage.Visible = this.buttonShowElectricalImage.Enabled =
                    System.IO.File.Exists(electricalImagePath);
                this.buttonShowProtocolImage.Visible = this.buttonShowProtocolImage.Enabled =
                    System.IO.File.Exists(protocolImagePath);

                //Update the display
                transitionTimeElectrical.Text = (electricalTime < TimeUnknown) 
                    ? electricalTime.ToString("0.000000e00s")
                    : "(none)";
                // The format adds a literal 's' after the number, for example 2.5e-7 shows as
                // 2.500000e-07s.
                transitionTimeProtocol.Text = (protocolTime < TimeUnknown) 
                    ? protocolTime.ToString("0.000000e00s")
                    : "(none)";
            }
            else
            {
                //Update the label
                this.labelDecodeStatus.BackColor = Color.Red;
                // ForeColor is not set here, so the text keeps the color set by the last state.
                this.labelDecodeStatus.Text = "Unable to decode";
                this.buttonShowTime.Visible = this.buttonShowTime.Enabled = false;
                this.buttonShowElectricalImage.Visible = this.buttonShowElectricalImage.Enabled = false;
                this.buttonShowProtocolImage.Visible = this.buttonShowProtocolImage.Enabled = false;
                transitionTimeElectrical.Text = "(none)";
                // The time parameters are ignored on failure; both labels always read "(none)".
                transitionTimeProtocol.Text = "(none)";
            }
        }

        /// <summary>
        /// Event handler to display the transition time
        /// </summary>
        private void buttonShowTime_Click(object sender, EventArgs e)
        {
            // go to the message in question
            if (this.TransitionIndex >= 0)
                listViewDecode.EnsureVisible(this.TransitionIndex);
        }

        /// <summary>
        /// Event handler to display a visualization of the protocol
        /// </summary>
        private void buttonShowProtocolImage_Click(object sender, EventArgs e)
        {
            // The stored protocol path is passed both as the image to load and as the window
            // title.
            var imageView = new ShowImageView();
            imageView.SetImage(this.ProtocolImagePath);
            imageView.SetTitle(this.ProtocolImagePath);
            // The button is visible only if File.Exists was true for this path when the decode was
            // shown.
            imageView.ShowDialog();
        }

        /// <summary>
        /// Event handler to display a visualization of the electrical signal
        /// </summary>
        private void buttonShowElectricalImage_Click(object sender, EventArgs e)
        {
            // Same as the protocol handler, but using the electrical image path.
            ShowImageView imageView = new ShowImageView();
            imageView.SetImage(this.ElectricalImagePath);
            imageView.SetTitle(this.ElectricalImagePath);
            imageView.ShowDialog();
        }

        /// <summary>
        /// Adds nothing to the base message handling.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }

        /// <summary>
        /// Adds nothing to the base painting.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        /// <summary>
        /// Dispose unmanaged resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released, and only on an explicit Dispose call; the base
            // class then releases the control's own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("Time", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("#Packets", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup3 = new System.Windows.Forms.ListViewGroup("Data", System.Windows.Forms.HorizontalAlignment.Left);
            this.listViewDecode = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.groupBoxStatus = new System.Windows.Forms.GroupBox();
            this.buttonShowProtocolImage = new System.Windows.Forms.Button();
            this.buttonShowElectricalImage = new System.Windows.Forms.Button();
            this.transitionTimeElectrical = new System.Windows.Forms.Label();
            this.labelTransTimeElectrical = new System.Windows.Forms.Label();
            this.buttonShowTime = new System.Windows.Forms.Button();
            this.transitionTimeProtocol = new System.Windows.Forms.Label();
            this.labelTransTime = new System.Windows.Forms.Label();
            this.labelDecodeStatus = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelDecoder = new System.Windows.Forms.Label();
            this.labelDecodePath = new System.Windows.Forms.Label();
            this.groupBoxStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewDecode
            // 
            this.listViewDecode.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewDecode.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7});
            this.listViewDecode.FullRowSelect = true;
            listViewGroup1.Header = "Time";
            listViewGroup1.Name = "listViewGroupTime";
            listViewGroup2.Header = "#Packets";
            listViewGroup2.Name = "listViewGroupCount";
            listViewGroup3.Header = "Data";
            listViewGroup3.Name = "listViewGroupData";
            this.listViewDecode.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup1,
            listViewGroup2,
            listViewGroup3});
            this.listViewDecode.Location = new System.Drawing.Point(5, 183);
            this.listViewDecode.Margin = new System.Windows.Forms.Padding(4);
            this.listViewDecode.Name = "listViewDecode";
            this.listViewDecode.Size = new System.Drawing.Size(750, 366);
            this.listViewDecode.TabIndex = 0;
            this.listViewDecode.UseCompatibleStateImageBehavior = false;
            this.listViewDecode.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Time relative to trigger (s)";
            this.columnHeader1.Width = 200;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Type";
            this.columnHeader2.Width = 80;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Preset";
            this.columnHeader3.Width = 120;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Precursor Coefficient";
            this.columnHeader4.Width = 120;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Cursor Coefficient";
            this.columnHeader5.Width = 120;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Postcursor coefficient";
            this.columnHeader6.Width = 120;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Data";
            this.columnHeader7.Width = 400;
            // 
            // groupBoxStatus
            // 
            this.groupBoxStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxStatus.Controls.Add(this.buttonShowProtocolImage);
            this.groupBoxStatus.Controls.Add(this.buttonShowElectricalImage);
            this.groupBoxStatus.Controls.Add(this.transitionTimeElectrical);
            this.groupBoxStatus.Controls.Add(this.labelTransTimeElectrical);
            this.groupBoxStatus.Controls.Add(this.buttonShowTime);
            this.groupBoxStatus.Controls.Add(this.transitionTimeProtocol);
            this.groupBoxStatus.Controls.Add(this.labelTransTime);
            this.groupBoxStatus.Controls.Add(this.labelDecodeStatus);
            this.groupBoxStatus.Controls.Add(this.label3);
            this.groupBoxStatus.Controls.Add(this.labelDecoder);
            this.groupBoxStatus.Controls.Add(this.labelDecodePath);
            this.groupBoxStatus.Location = new System.Drawing.Point(5, 6);
            this.groupBoxStatus.Margin = new System.Windows.Forms.Padding(2);
            this.groupBoxStatus.Name = "groupBoxStatus";
            this.groupBoxStatus.Padding = new System.Windows.Forms.Padding(2);
            this.groupBoxStatus.Size = new System.Drawing.Size(772, 162);
            this.groupBoxStatus.TabIndex = 3;
            this.groupBoxStatus.TabStop = false;
            this.groupBoxStatus.Text = "Status";
            // 
            // buttonShowProtocolImage
            // 
            this.buttonShowProtocolImage.Enabled = false;
            this.buttonShowProtocolImage.Location = new System.Drawing.Point(486, 56);
            this.buttonShowProtocolImage.Margin = new System.Windows.Forms.Padding(2);
            this.buttonShowProtocolImage.Name = "buttonShowProtocolImage";
            this.buttonShowProtocolImage.Size = new System.Drawing.Size(115, 36);
            this.buttonShowProtocolImage.TabIndex = 11;
            this.buttonShowProtocolImage.Text = "Show Image";
            this.buttonShowProtocolImage.UseVisualStyleBackColor = true;
            this.buttonShowProtocolImage.Visible = false;
            this.buttonShowProtocolImage.Click += new System.EventHandler(this.buttonShowProtocolImage_Click);
            // 
            // buttonShowElectricalImage
            // 
            this.buttonShowElectricalImage.Enabled = false;
            this.buttonShowElectricalImage.Location = new System.Drawing.Point(486, 96);
            this.buttonShowElectricalImage.Margin = new System.Windows.Forms.Padding(2);
            this.buttonShowElectricalImage.Name = "buttonShowElectricalImage";
            this.buttonShowElectricalImage.Size = new System.Drawing.Size(115, 40);
            this.buttonShowElectricalImage.TabIndex = 10;
            this.buttonShowElectricalImage.Text = "Show Image";
            this.buttonShowElectricalImage.UseVisualStyleBackColor = true;
            this.buttonShowElectricalImage.Visible = false;
            this.buttonShowElectricalImage.Click += new System.EventHandler(this.buttonShowElectricalImage_Click);
            // 
            // transitionTimeElectrical
            // 
            this.transitionTimeElectrical.AutoSize = true;
            this.transitionTimeElectrical.Location = new System.Drawing.Point(143, 110);
            this.transitionTimeElectrical.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.transitionTimeElectrical.Name = "transitionTimeElectrical";
            this.transitionTimeElectrical.Size = new System.Drawing.Size(37, 13);
            this.transitionTimeElectrical.TabIndex = 9;
            this.transitionTimeElectrical.Text = "(none)";
            // 
            // labelTransTimeElectrical
            // 
            this.labelTransTimeElectrical.AutoSize = true;
            this.labelTransTimeElectrical.Location = new System.Drawing.Point(9, 110);
            this.labelTransTimeElectrical.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelTransTimeElectrical.Name = "labelTransTimeElectrical";
            this.labelTransTimeElectrical.Size = new System.Drawing.Size(123, 13);
            this.labelTransTimeElectrical.TabIndex = 8;
            this.labelTransTimeElectrical.Text = "Electrial Transition TIme:";
            // 
            // buttonShowTime
            // 
            this.buttonShowTime.Enabled = false;
            this.buttonShowTime.Location = new System.Drawing.Point(309, 56);
            this.buttonShowTime.Margin = new System.Windows.Forms.Padding(2);
            this.buttonShowTime.Name = "buttonShowTime";
            this.buttonShowTime.Size = new System.Drawing.Size(98, 36);
            this.buttonShowTime.TabIndex = 7;
            this.buttonShowTime.Text = "Show";
            this.buttonShowTime.UseVisualStyleBackColor = true;
            this.buttonShowTime.Visible = false;
            this.buttonShowTime.Click += new System.EventHandler(this.buttonShowTime_Click);
            // 
            // transitionTimeProtocol
            // 
            this.transitionTimeProtocol.AutoSize = true;
            this.transitionTimeProtocol.Location = new System.Drawing.Point(143, 68);
            this.transitionTimeProtocol.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.transitionTimeProtocol.Name = "transitionTimeProtocol";
            this.transitionTimeProtocol.Size = new System.Drawing.Size(37, 13);
            this.transitionTimeProtocol.TabIndex = 6;
            this.transitionTimeProtocol.Text = "(none)";
            // 
            // labelTransTime
            // 
            this.labelTransTime.AutoSize = true;
            this.labelTransTime.Location = new System.Drawing.Point(9, 68);
            this.labelTransTime.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelTransTime.Name = "labelTransTime";
            this.labelTransTime.Size = new System.Drawing.Size(129, 13);
            this.labelTransTime.TabIndex = 5;
            this.labelTransTime.Text = "Decoded Transition Time:";
            // 
            // labelDecodeStatus
            // 
            this.labelDecodeStatus.AutoSize = true;
            this.labelDecodeStatus.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelDecodeStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelDecodeStatus.ForeColor = System.Drawing.SystemColors.Window;
            this.labelDecodeStatus.Location = new System.Drawing.Point(77, 16);
            this.labelDecodeStatus.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelDecodeStatus.Name = "labelDecodeStatus";
            this.labelDecodeStatus.Padding = new System.Windows.Forms.Padding(1);
            this.labelDecodeStatus.Size = new System.Drawing.Size(42, 17);
            this.labelDecodeStatus.TabIndex = 4;
            this.labelDecodeStatus.Text = "Ready";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 38);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Waveform:";
            // 
            // labelDecoder
            // 
            this.labelDecoder.AutoSize = true;
            this.labelDecoder.Location = new System.Drawing.Point(9, 17);
            this.labelDecoder.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelDecoder.Name = "labelDecoder";
            this.labelDecoder.Size = new System.Drawing.Size(51, 13);
            this.labelDecoder.TabIndex = 2;
            this.labelDecoder.Text = "Decoder:";
            // 
            // labelDecodePath
            // 
            this.labelDecodePath.AutoSize = true;
            this.labelDecodePath.Location = new System.Drawing.Point(78, 38);
            this.labelDecodePath.Margin = new System.Windows.Forms.Padding(2);
            this.labelDecodePath.Name = "labelDecodePath";
            this.labelDecodePath.Size = new System.Drawing.Size(105, 13);
            this.labelDecodePath.TabIndex = 1;
            this.labelDecodePath.Text = "No waveform loaded";
            // 
            // DecoderView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.groupBoxStatus);
            this.Controls.Add(this.listViewDecode);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(520, 362);
            this.Name = "DecoderView";
            this.Size = new System.Drawing.Size(788, 557);
            this.groupBoxStatus.ResumeLayout(false);
            this.groupBoxStatus.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
