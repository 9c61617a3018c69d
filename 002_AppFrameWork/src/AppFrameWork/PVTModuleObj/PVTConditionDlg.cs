using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AppFrameWork.TestConditionsObj;

namespace AppFrameWork.PVTModuleObj
{
    /// <summary>
    /// Dialog that adds or edits one PVT condition: its name, description and values. It is the
    /// test condition dialog with a Value column (TestVar.MappedValue) and without the note.
    /// </summary>
    public class PVTConditionDlg : TestConditionDlg
    {
        public PVTConditionDlg()
        {
            Text = "Add Stress Condition";
            Name = "PVTConditionDlg";
            lblConditionTag.Text = "Condition Name:";
            lblNote.Visible = false;
            txtNote.Visible = false;
            dgvVars.Columns.Add("colValue", "Value");
        }

        public void UpdateDialogFromCondition(PVTCondition oCondition)
        {
            if (oCondition == null)
                return;

            txtConditionTag.Text = oCondition.ConditionName;
            txtDescription.Text = oCondition.Description;
            FillGrid(oCondition.lPVTVar);
        }

        public void UpdateConditionFromDialog(ref PVTCondition oCondition)
        {
            if (oCondition == null)
                oCondition = new PVTCondition();

            oCondition.ConditionName = txtConditionTag.Text.Trim();
            oCondition.Description = txtDescription.Text.Trim();
            if (oCondition.Description == "")
                oCondition.Description = oCondition.ConditionName;
            oCondition.lPVTVar = ReadGrid(oCondition.lPVTVar, oCondition.ConditionName);
        }
    }
}
