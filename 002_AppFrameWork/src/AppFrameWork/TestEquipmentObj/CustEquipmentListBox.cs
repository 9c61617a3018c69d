/*
 * List box that carries one equipment record and a reference to a second, linked list box.
 */
using AppFrameWork.ControlObjects;
using System.Windows.Forms;

namespace AppFrameWork.TestEquipmentObj
{
    public class CustEquipmentListBox : CustFWListBox
    {
        public EquipmentInfo Equipment { get; set; }
        public CustFWListBox oLinkListBox;
    }
}
