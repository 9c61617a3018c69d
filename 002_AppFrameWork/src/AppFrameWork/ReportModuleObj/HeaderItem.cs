namespace AppFrameWork.ReportModuleObj
{
	/// <summary>
	/// Summary description for HeaderItem.
	/// </summary>
	public class HeaderItem
	{
		/// <summary>
		/// Column header text, paired with the width or size it uses in a report.
		/// </summary>
		public string Header;
		public int Size;
		public HeaderItem(string strHeader, int iSize)
		{

			Header = strHeader;
			Size = iSize;
		}
	}
}
