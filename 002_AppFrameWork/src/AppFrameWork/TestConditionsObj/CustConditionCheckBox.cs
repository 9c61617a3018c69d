/*
 * Keeps TestVariable.Selected in step with the box, and stops the last selected variable under a
 * parent from being unchecked. While properties are loading, only the flag is synced and base
 * CheckedChanged is skipped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using AppFrameWork.ControlObjects;

namespace AppFrameWork.TestConditionsObj
{
 public class CustConditionCheckBox : CustFWCheckBox
 {
  public TestVar TestVariable;

  protected override void OnCheckedChanged(EventArgs e)
  {
   if (TestVariable != null)
   {
    TestVariable.Selected = Checked;
   }

   if (FWAppObj.LoadingProperties == true)
   {
    return;
   }
   else
   {
    {
     if (Checked == false)
     {
      //if all the items under the parent is unchecked, make the last one select back again!
      List<TestVar> oParentVar = FWAppObj.TestConditionContainer.GetConditionsByParent(this.TestVariable.ParentVar);
      if (oParentVar != null)
      {
       int iCount=0;
       for (int i = 0; i < oParentVar.Count; i++)
       {

        if (oParentVar[i].Selected == false)
        {
         iCount++;
        }
       }
       // This box's flag is already false here, so a full count means it was the last one; setting
       // Checked re-enters this method as a checked change.
       if (iCount == oParentVar.Count)
       {
        //all are unchecked!, need to check!..
        Checked = true;
        return;
       }
      }
     }
    }
    base.OnCheckedChanged(e);
   }

  }

  private void InitializeComponent()
  {
   this.SuspendLayout();
   // 
   // CustConditionCheckBox
   // 
   this.ResumeLayout(false);

  }
 }


}
