using System.Windows.Forms;

 
using AppFrameWork;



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
