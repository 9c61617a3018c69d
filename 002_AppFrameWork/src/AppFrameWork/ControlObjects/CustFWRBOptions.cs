using System.Windows.Forms;

 
using AppFrameWork;
using AppFrameWork.FileIO;



namespace AppFrameWork.ControlObjects
{
	/// <summary>
	/// Summary description for CustFWRBOptions.
	/// </summary>
	public class CustFWRBOptions : System.Windows.Forms.UserControl
	{
		public CustFWRBOptions()
		{         

		}
	}
}
