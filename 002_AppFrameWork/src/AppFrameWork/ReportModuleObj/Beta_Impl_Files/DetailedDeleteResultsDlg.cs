/*
 * Lists the stored results that belong to one test node and lets the user tick the ones to remove.
 * The constructor reads the node's tag and fills the list from
 * ResultReport.AllResults.listResults. While filling it, PopulateTestList also collects the
 * condition parts. PopulateConditionCheckBoxes then shows those parts, so it must run after
 * PopulateTestList. The pass and fail boxes tick items by their image index. Ticking a condition
 * rebuilds the list and drops the results that lack it. Remove copies the checked items' results
 * into RemovalResultContainer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AppFrameWork.Properties;
using AppFrameWork.TestListObj;

namespace AppFrameWork.ReportModuleObj.Beta_Impl_Files
{
    public partial class DetailedDeleteResultsDlg : Form
    {
        /// <summary>
        /// Stays null until Remove is clicked, and then holds only the results whose items were
        /// checked.
        /// </summary>
        public List<ResultsContainer> RemovalResultContainer { get; set; }
        private string TestTag = "";
        /// <summary>
        /// Positions in ResultReport.AllResults.listResults whose TestTag equals this node's tag;
        /// rebuilt on each PopulateTestList call.
        /// </summary>
        private List<int> Indexes = new List<int>();
        private bool StressTestAvailable = false;
        /// <summary>
        /// Distinct comma-separated parts of every conditional result's Condition, for example
        /// "A,B" and "B,C" give A, B and C.
        /// </summary>
        public List<string> AllAvailableConditions = new List<string>();

        public DetailedDeleteResultsDlg(TestNode TestNode)
        {
            InitializeComponent();
            TestTag = TestNode.Tag.ToString();
            StressTestAvailable = TestNode.IsStressTestItem;
            LoadImageResource();
            PopulateTestList();
            PopulateConditionCheckBoxes();
        }

        /// <summary>
        /// Treats the resource as a strip of 17-pixel-wide frames and keeps only frames 1 and 3, at
        /// x = 17 and x = 51. The first pass adds them at image indexes 0 and 1, which the list
        /// uses for pass and fail. The second pass appends the same frames again at indexes 2 and
        /// 3.
        /// </summary>
        private void LoadImageResource()
        {
            try
            {
                List<Image> Images = new List<Image>();
                Image img = Resources.TestStatsImageList;
                Bitmap Bimg = Resources.TestStatsImageList;
                int frameWidth = 17;
                for (int ii = 0; ii < 8; ii++)
                {
                    if (ii == 1 || ii == 3)
                    {
                        Image croppedImage = CropImage(img, new Rectangle(ii * frameWidth, 0, frameWidth, img.Height));
                        Images.Add(croppedImage);
                    }
                }
                for (int ii = 0; ii < 8; ii++)
                {
                    if (ii == 1 || ii == 3)
                    {
                        Image croppedImage = CropImage(Bimg, new Rectangle(ii * frameWidth, 0, frameWidth, img.Height));
                        Images.Add(croppedImage);
                    }
                }
                this.listViewResults.SmallImageList = new ImageList();
                // Every added image is shown at 17 by 15 pixels, whatever the height of the crop.
                this.listViewResults.SmallImageList.ImageSize = new Size(17, 15);
                this.listViewResults.SmallImageList.ColorDepth = ColorDepth.Depth32Bit;
                //now add the images
                this.listViewResults.SmallImageList.Images.AddRange(Images.ToArray());
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Copies the image into a new Bitmap and clones the requested area in the same pixel
        /// format. Clone throws if the area falls outside the bitmap.
        /// </summary>
        Image CropImage(Image image, Rectangle area)
        {
            Bitmap source = new Bitmap(image);
            return source.Clone(area, source.PixelFormat);
        }

        /// <summary>
        /// Clears the list and any ticks, then adds one item per matching result in stored order.
        /// Each item's Tag holds its ResultsContainer so later handlers can read the result back.
        /// </summary>
        private void PopulateTestList()
        {
            listViewResults.Items.Clear();
            Indexes.Clear();
            List<String> temp = new List<string>();
            if (ResultReport.AllResults.listResults != null)
            {
                for (int i = 0; i < ResultReport.AllResults.listResults.Count; i++)
                {
                    if (TestTag == ResultReport.AllResults.listResults[i].TestTag)
                    {
                        Indexes.Add(i);
                    }
                }
            }
            // Add Item
            foreach (int i in Indexes)
            {
                if (ResultReport.AllResults.listResults != null)
                    for (int ii = 0; ii < ResultReport.AllResults.listResults.Count; ii++)
                    {
                        // The inner scan only locates the entry at position i and stops there
                        // through the break.
                        if (ii == i)
                        {
                            if (ResultReport.AllResults.listResults[ii].IsConditional)
                            {
                                this.listViewResults.Items.Add(ResultReport.AllResults.listResults[ii].TestName + " (" + ResultReport.AllResults.listResults[ii].Condition.ToString() + ")");
                                // Split does no trimming, so "A, B" yields " B", which counts as a
                                // different condition from "B".
                                string[] substrings = ResultReport.AllResults.listResults[ii].Condition.ToString().Split(',');
                                foreach (string s in substrings)
                                {
                                    temp.Add(s);
                                }
                            }
                            else
                                this.listViewResults.Items.Add(ResultReport.AllResults.listResults[ii].TestName);

                            // Items are only ever appended, so the last item is the one just
                            // added.
                            this.listViewResults.Items[this.listViewResults.Items.Count - 1].Tag = ResultReport.AllResults.listResults[ii];
                            // Set the ImageIndex
                            if (ResultReport.AllResults.listResults[ii].Result.ToString() == "Pass")
                            {
                                this.listViewResults.Items[this.listViewResults.Items.Count - 1].ImageIndex = 0;
                            }
                            else
                            {
                                this.listViewResults.Items[this.listViewResults.Items.Count - 1].ImageIndex = 1;
                            }
                            break;
                        }
                    }
            }

            AllAvailableConditions = temp.Distinct().ToList();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // A fresh list on each click keeps results from an earlier click from carrying over.
            RemovalResultContainer = new List<ResultsContainer>();
            for (int i = 0; i < listViewResults.Items.Count; i++)
            {
                if (listViewResults.Items[i].Checked)
                {
                    RemovalResultContainer.Add((ResultsContainer)listViewResults.Items[i].Tag);
                }
            }
        }

        /// <summary>
        /// Unticks every item first, then sets both the pass and fail boxes. Their own handlers do
        /// the ticking when their state changes.
        /// </summary>
        private void cbox_SelectAll_CheckedChanged(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listViewResults.CheckedItems)
            {
                item.Checked = false;
            }
            if (cbox_SelectAll.Checked)
            {
                cbox_SelectPass.Checked = true;
                cbox_SelectFail.Checked = true;
               
            }
            else
            {
                cbox_SelectPass.Checked = false;
                cbox_SelectFail.Checked = false;
            }
            
        }

        private void cbox_SelectPass_CheckedChanged(object sender, EventArgs e)
        {
            // Touches only items with image 0, so the ticks on failing items are left as they are.
            if (cbox_SelectPass.Checked)
            {
                //select all passing tests
                foreach (ListViewItem item in listViewResults.Items)
                {
                    if (item.ImageIndex == 0)
                    {
                        item.Checked = true;
                    }
                }
            }
            else
            {
                foreach (ListViewItem item in listViewResults.Items)
                {
                    if (item.ImageIndex == 0)
                    {
                        item.Checked = false;
                    }
                }
            }
        }

        private void cbox_SelectFail_CheckedChanged(object sender, EventArgs e)
        {
            // Touches only items with image 1, the ones marked as failing by PopulateTestList.
            if (cbox_SelectFail.Checked)
            {
                //select all failing tests
                foreach (ListViewItem item in listViewResults.Items)
                {
                    if (item.ImageIndex == 1)
                    {
                        item.Checked = true;
                    }
                }
            }
            else
            {
                foreach (ListViewItem item in listViewResults.Items)
                {
                    if (item.ImageIndex == 1)
                    {
                        item.Checked = false;
                    }
                }
            }
        }

        private void PopulateConditionCheckBoxes()
        {
            // Reads AllAvailableConditions as PopulateTestList left it, so it must run after that
            // call.
            this.clistbox_Conditions.Items.Clear();
            foreach (string cond in this.AllAvailableConditions)
            {
                this.clistbox_Conditions.Items.Add(cond);
            }
        }

        /// <summary>
        /// The checked list box uses CheckOnClick, so a click both selects and toggles an item
        /// before this runs.
        /// </summary>
        private void clistbox_Conditions_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilding first undoes any earlier filtering and clears every tick, so the filter
            // always starts from the full set for this node.
            PopulateTestList();
            List<string> FilteredConditions = new List<string>();
            foreach (object name in this.clistbox_Conditions.CheckedItems)
            {
                FilteredConditions.Add(name.ToString());
            }
            // An item is removed when its result's condition lacks any one of the ticked
            // conditions, so several ticks narrow the list to items having all of them. Each
            // condition part is matched whole, as PopulateTestList split it.
            List<ListViewItem> finalremoveList = new List<ListViewItem>();
            foreach (string name in FilteredConditions)
            {
                for (int i = 0; i < this.listViewResults.Items.Count; i++)
                {
                    ResultsContainer result = (ResultsContainer)this.listViewResults.Items[i].Tag;
                    // A result with no condition never matches, so ticking any condition drops it.
                    if (!result.IsConditional || !result.Condition.ToString().Split(',').Contains(name))
                    {
                        finalremoveList.Add(this.listViewResults.Items[i]);

                    }
                }
            }
            // Removal is done after the scan, because removing inside the indexed loop would shift
            // later items and skip some of them.
            foreach (ListViewItem i in finalremoveList)
            {
                this.listViewResults.Items.Remove(i);
            }
        }
    }
}
