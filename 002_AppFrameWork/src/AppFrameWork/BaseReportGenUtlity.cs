/*
 * Plain data holders that describe a report: HeaderInfo carries the page title, optional left and
 * right image paths, footer text and date; ReportTable collects column headers with their sizes,
 * rows of cell strings and optional per-row hyperlinks; ReportImage describes one image with its
 * title, description, path and size. Every constructor sets each string field it is not given to
 * an empty string, and ReportTable starts with empty lists, so headers and rows can be added at
 * once. None of these classes renders anything or checks its values; they only hold what a caller
 * puts in.
 */
using System.Collections.Generic;
using System.Windows;
using System.Net.NetworkInformation;


namespace AppFrameWork
{
    public class HeaderInfo
    {
        string m_Title;
        string m_ImagePathLeft;
        string m_ImagePathRight;
        bool m_ImageRequired;
        string m_FooterText;
        string m_Date;

        public string Title
        {
            get
            {
                return m_Title;
            }
            set
            {
                m_Title = value;
            }
        }

        public string ImagePathLeft
        {
            get
            {
                return m_ImagePathLeft;
            }
            set
            {
                m_ImagePathLeft = value;
            }
        }

        public string ImagePathRight
        {
            get
            {
                return m_ImagePathRight;
            }
            set
            {
                m_ImagePathRight = value;
            }
        }

        public bool ImageRequired
        {
            get
            {
                return m_ImageRequired;
            }
            set
            {
                m_ImageRequired = value;
            }
        }

        public string FooterText
        {
            get
            {
                return m_FooterText;
            }
            set
            {
                m_FooterText = value;
            }
        }


        public string Date
        {
            get
            {
                return m_Date;
            }
            set
            {
                m_Date = value;
            }
        }

        /// <summary>
        /// Only the title and the image flag come from the caller; the image paths, footer and date
        /// start as empty strings until the properties are set.
        /// </summary>
        public HeaderInfo(string title, bool imageRequired)
        {
            m_Title = title;
            m_ImagePathLeft = "";
            m_ImagePathRight = "";
            m_ImageRequired = imageRequired;
            m_FooterText = "";
            m_Date = "";
        }
    }

    public class ReportTable
    {
        string m_TableHeader;
        bool m_TableHeadingRequired;
        /// <summary>
        /// Holds one size per header, kept parallel to m_HeaderRow because AddHeader appends to
        /// both lists in the same call; assigning Size or HeaderRow directly can leave them with
        /// different lengths.
        /// </summary>
        List<int> m_Size;
        List<string> m_HeaderRow;
        /// <summary>
        /// Each inner list is one row of cell strings; its length is not checked against the number
        /// of headers.
        /// </summary>
        List<List<string>> m_TableData;
        /// <summary>
        /// Grows only in the hyperlink overload of AddTableRow, so its index matches the row index
        /// only when every row is added with a link.
        /// </summary>
        public List<string> m_HyperLink;

        public string TableHeader
        {
            get
            {
                return m_TableHeader;
            }
            set
            {
                m_TableHeader = value;
            }
        }


        public bool TableHeadingRequired
        {
            get
            {
                return m_TableHeadingRequired;
            }
            set
            {
                m_TableHeadingRequired = value;
            }
        }
        public List<int> Size
        {
            get
            {
                return m_Size;
            }
            set
            {
                m_Size = value;
            }
        }

        public List<string> HeaderRow
        {
            get
            {
                return m_HeaderRow;
            }
            set
            {
                m_HeaderRow = value;
            }
        }


        public List<List<string>> TableData
        {
            get
            {
                return m_TableData;
            }
            set
            {
                m_TableData = value;
            }
        }

        /// <summary>
        /// All lists start empty rather than null, so AddHeader and AddTableRow work right after
        /// construction.
        /// </summary>
        public ReportTable()
        {
            m_Size = new List<int>();
            m_HeaderRow = new List<string>();
            m_TableData = new List<List<string>>();
            m_HyperLink = new List<string>();
            m_TableHeadingRequired = false;
            m_TableHeader = "";
        }

        /// <summary>
        /// Headers are kept in call order, so the first call defines the first column.
        /// </summary>
        public void AddHeader(string headerString,int size)
        {
            m_HeaderRow.Add(headerString);
            m_Size.Add(size);
        }

        /// <summary>
        /// The row list is stored by reference, so later changes the caller makes to it show up in
        /// the table.
        /// </summary>
        public void AddTableRow(List<string> objRow)
        {
            m_TableData.Add(objRow);
        }


        // Supports adding a HyperLink
        public void AddTableRow(List<string> objRow,string strHyperLink)
        {
            // The row and its link are appended together, so both lists gain one entry in this
            // call.
            m_TableData.Add(objRow);
            m_HyperLink.Add(strHyperLink);
        }

        public void AddTableRow(List<string> objRow, List<string> objColor)
        {
            m_TableData.Add(objRow);
        }

    }






    public class ReportImage
    {
        string m_ImageTitle;
        string m_ImageDescription;
        string m_ImagePath;
        int m_Height;
        int m_Width;
        /// <summary>
        /// Defaults to true in the constructor, with the 100 by 100 size in place until width and
        /// height are set.
        /// </summary>
        bool m_AutoSize;

        public int ImgWidth
        {
            get
            {
                return m_Width;
            }
            set
            {
                m_Width = value;
            }
        }

        public int ImgHeight
        {
            get
            {
                return m_Height;
            }
            set
            {
                m_Height = value;
            }
        }

        public bool AutoSize
        {
            get
            {
                return m_AutoSize;
            }
            set
            {
                m_AutoSize = value;
            }
        }
        public string ImageTitle
        {
            get
            {
                return m_ImageTitle;
            }
            set
            {
                m_ImageTitle = value;
            }
        }

        public string ImageDescription
        {
            get
            {
                return m_ImageDescription;
            }
            set
            {
                m_ImageDescription = value;
            }
        }

        public string ImagePath
        {
            get
            {
                return m_ImagePath;
            }
            set
            {
                m_ImagePath = value;
            }
        }

        public ReportImage()
        {
            m_ImageTitle = "";
            m_ImageDescription = "";
            m_ImagePath = "";
            // Width and height both start at 100; no unit is fixed by this class.
            m_Width = 100;
            m_Height = 100;
            m_AutoSize = true;
        }

    }
}
