/*
 * Builds a PDF report in memory with MigraDocCore and writes it to disk with PdfSharpCore. A
 * constructor creates the document and its first section and sets the fonts and the page-width
 * basis. The public Add_ methods then append headings, key/value rows, images and tables to the
 * current section, m_DocSection, in the order they are called. StartNewPage swaps in a fresh
 * section, and SaveReportToFile renders everything and saves it, asking the user to retry if the
 * save fails. Every column and image width is a fraction of A4_WIDTH. Bookmarks made by
 * Add_SubTitle and links made by AddReportTableMain meet only because both pass their names
 * through RemoveSpecialVar.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using PdfSharpCore.Drawing;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;

namespace AppFrameWork
{
    public class ReportModule_PDF
    {
        /// <summary>
        /// m_PdfDoc owns every section. m_DocSection is the one section that all Add_ methods write
        /// into, and only StartNewPage replaces it.
        /// </summary>
        private MigraDocCore.DocumentObjectModel.Document m_PdfDoc;
        private MigraDocCore.DocumentObjectModel.Section m_DocSection;

        /// <summary>
        /// Font name and sizes are read when each Add_ call builds its content. Calling a
        /// Set...FontSize method therefore changes only content added after the call, never content
        /// already in the document.
        /// </summary>
        private string m_TextFont;
        private int m_FontSize_Title;
        private int m_FontSize_SubTitle;
        private int m_FontSize_TableHead;
        private int m_FontSize_Text;

        /// <summary>
        /// Exposes the section currently being filled, so callers can add MigraDoc content directly
        /// in between Add_ calls. After StartNewPage it returns the new section.
        /// </summary>
        public MigraDocCore.DocumentObjectModel.Section ReportSection
        {
            get
            {
                return m_DocSection;
            }          
        }

        public void SetTitleFontSize(int iSize)
        {
            m_FontSize_Title = iSize;
        }

        public void SetSubTitleFontSize(int iSize)
        {
            m_FontSize_SubTitle = iSize;
        }

        public void SetTableHeaderFontSize(int iSize)
        {
            m_FontSize_TableHead = iSize;
        }

        public void SetTextFontSize(int iSize)
        {
            m_FontSize_Text = iSize;
        }


        /// <summary>
        /// Read by the two Add_SubTitle overloads that set fonts themselves; the overload that
        /// takes a ParagraphFormat ignores it.
        /// </summary>
        public void SetSubTitleUnderLine(bool bUnderLine)
        {
            m_bSubTitleUnderLine = bUnderLine;
        }

        /// <summary>
        /// Used only inside catch blocks to log exceptions. Only the constructor that takes a Host
        /// assigns it.
        /// </summary>
        private Host m_Host = null;

        // MigraDocCore reads image files through ImageSource, which must be given its reader once.
        static ReportModule_PDF()
        {
            if (ImageSource.ImageSourceImpl == null)
                ImageSource.ImageSourceImpl = new PdfSharpCore.Utils.ImageSharpImageSource<SixLabors.ImageSharp.PixelFormats.Rgba32>();
        }

        /// <summary>
        /// Chooses between TableTitleColor/FontColor and Lavender/black for table header rows. In
        /// AddReportTableMain it also decides whether result cells get colored backgrounds.
        /// </summary>
        public bool bColoredVersion = true;
        public MigraDocCore.DocumentObjectModel.Color TableTitleColor = new MigraDocCore.DocumentObjectModel.Color(255, 1, 31, 75);
        public MigraDocCore.DocumentObjectModel.Color FontColor = MigraDocCore.DocumentObjectModel.Colors.White;

        /// <summary>
        /// A4 page size in points: 21 cm is about 595.3 pt and 29.7 cm about 841.9 pt. The
        /// constructors scale both values, and every table column and image width below is derived
        /// from A4_WIDTH.
        /// </summary>
        double A4_WIDTH = XUnit.FromCentimeter(21).Point;
        double A4_HEIGHT = XUnit.FromCentimeter(29.7).Point;
        bool m_bSubTitleUnderLine = true;

        /// <summary>
        /// Fonts default to Arial 15/13/12/11 for title, subtitle, table header and text. The
        /// usable width and height are derived from the chosen orientation.
        /// </summary>
        public ReportModule_PDF(Host host,MigraDocCore.DocumentObjectModel.Orientation pageOrientation= MigraDocCore.DocumentObjectModel.Orientation.Portrait)
        {
            m_Host = host;
            m_PdfDoc = new MigraDocCore.DocumentObjectModel.Document();
            m_DocSection = m_PdfDoc.AddSection();

            m_TextFont = "Arial";
            m_FontSize_Title = 15;
            m_FontSize_SubTitle = 13;
            m_FontSize_TableHead = 12;
            m_FontSize_Text = 11;

            // Portrait keeps the page setup as it is and narrows the layout box: 595.3 × 0.8 ≈
            // 476.2 pt wide and 841.9 × 0.95 ≈ 799.8 pt high.
            if (pageOrientation == MigraDocCore.DocumentObjectModel.Orientation.Portrait)
            {
                A4_WIDTH *= 0.8;
                A4_HEIGHT *= 0.95;
            }
            else
            {
                // Landscape turns the page, then takes the width from the long side: 841.9 × 0.8 ≈
                // 673.5 pt. The height is computed from that new width, not from the old height:
                // 673.5 × 0.8 ≈ 538.8 pt.
                m_PdfDoc.DefaultPageSetup.Orientation = pageOrientation;
                A4_WIDTH = A4_HEIGHT * 0.8;
                A4_HEIGHT = A4_WIDTH * 0.8;
            }
        }

        /// <summary>
        /// Sets the same fonts and portrait box (476.2 × 799.8 pt) as the Host constructor with its
        /// default orientation, but does not assign m_Host.
        /// </summary>
        public ReportModule_PDF()
        {
            m_PdfDoc = new MigraDocCore.DocumentObjectModel.Document();
            m_DocSection = m_PdfDoc.AddSection();

            m_TextFont = "Arial";
            m_FontSize_Title = 15;
            m_FontSize_SubTitle = 13;

            m_FontSize_TableHead = 12;
            m_FontSize_Text = 11;

            A4_WIDTH *= 0.8;
            A4_HEIGHT *= 0.95;
        }

        /// <summary>
        /// Appends a bold, left-aligned subtitle paragraph at m_FontSize_SubTitle in m_TextFont,
        /// underlined only when m_bSubTitleUnderLine is set. Returns false after logging if
        /// building the paragraph throws.
        /// </summary>
        public bool Add_SubTitle(string subTitleText)
        {
            bool bReturn = true;
            try
            {
                MigraDocCore.DocumentObjectModel.Paragraph para = m_DocSection.AddParagraph();
                para.AddText(subTitleText);

                para.Format.Font.Name = m_TextFont;
                para.Format.Font.Size = m_FontSize_SubTitle;

                para.Format.Font.Bold = true;
                if (m_bSubTitleUnderLine)
                {
                    para.Format.Font.Underline = Underline.Single;
                }
                else
                {
                    para.Format.Font.Underline = Underline.None;
                }

                para.Format.Alignment = ParagraphAlignment.Left;

            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "Reportmodule_PDF : Add_SubTitle() ", e);
                bReturn = false;
            }

            return bReturn;

        }

        /// <summary>
        /// Replaces the paragraph's entire format with the caller's, so none of the class fonts,
        /// sizes or the underline flag apply to this subtitle.
        /// </summary>
        public bool Add_SubTitle(string subTitleText, MigraDocCore.DocumentObjectModel.ParagraphFormat format)
        {
            bool bReturn = true;
            try
            {
                MigraDocCore.DocumentObjectModel.Paragraph para = m_DocSection.AddParagraph();


                para.AddText(subTitleText);
                para.Format = format;

            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "Reportmodule_PDF : Add_SubTitle() ", e);
                bReturn = false;
            }

            return bReturn;

        }

        /// <summary>
        /// Turns spaces, dots and square brackets into a double underscore, e.g. "Test 1.2" becomes
        /// "Test__1__2". Bookmark names and bookmark link targets both pass through here, so they
        /// only match when their raw strings were equal. A null input throws
        /// NullReferenceException.
        /// </summary>
        public string RemoveSpecialVar(string str)
        {
            return str.Replace(" ", "__").Replace(".", "__").Replace("[", "__").Replace("]", "__");
        }

        public bool Add_SubTitle(string subTitleText, string BookmarkName)
        {
            bool bReturn = true;
            try
            {
                // The bookmark sits in its own empty paragraph just before the heading, so a link
                // to it lands directly above the subtitle text.
                MigraDocCore.DocumentObjectModel.Fields.BookmarkField oBookMarkfield = m_DocSection.AddParagraph().AddBookmark(RemoveSpecialVar(BookmarkName));

                MigraDocCore.DocumentObjectModel.Paragraph oPara = m_DocSection.AddParagraph();
                oPara.AddText(subTitleText);

                oPara.Format.Font.Name = m_TextFont;
                oPara.Format.Font.Size = m_FontSize_SubTitle;

                oPara.Format.Font.Bold = true;
                if (m_bSubTitleUnderLine)
                {
                    oPara.Format.Font.Underline = Underline.Single;
                }
                else
                {
                    oPara.Format.Font.Underline = Underline.None;
                }

                oPara.Format.Alignment = ParagraphAlignment.Left;

            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "Reportmodule_PDF : Add_SubTitle() ", ex);
                bReturn = false;
            }

            return bReturn;

        }

        /// <summary>
        /// Writes one borderless, single-row table as "parameter : value". The columns take 35%, 3%
        /// and 60% of A4_WIDTH, i.e. about 166.7, 14.3 and 285.7 pt in portrait. A null value
        /// returns false before anything is added.
        /// </summary>
        public bool Add_ParameterValuePair(string parameter, string value, bool bHyperlink = false)
        {
            if (value == null) return false;

            bool bReturn = true;
            try
            {
                MigraDocCore.DocumentObjectModel.Tables.Table oTable = m_DocSection.AddTable();

                oTable.Format.Font.Name = m_TextFont;
                oTable.Format.Font.Size = m_FontSize_Text ;

                // Padding of 5 pt above and below gives consecutive pairs, each in its own table,
                // visible spacing.
                oTable.TopPadding = 5;
                oTable.BottomPadding = 5;


                oTable.Borders.Color = MigraDocCore.DocumentObjectModel.Colors.Transparent;
                oTable.Borders.Visible = false;

                oTable.AddColumn(A4_WIDTH * 0.35);
                oTable.AddColumn(A4_WIDTH * 0.03);
                oTable.AddColumn(A4_WIDTH * 0.6);

                MigraDocCore.DocumentObjectModel.Tables.Row oRow = oTable.AddRow();

                // Justify applies to the parameter cell only; the colon and value cells keep the
                // table's default alignment.
                oRow.Cells[0].Format.Alignment = ParagraphAlignment.Justify;

                MigraDocCore.DocumentObjectModel.Paragraph para = oRow.Cells[0].AddParagraph(parameter);
                para.Format.Font.Bold = true;
                para = oRow.Cells[1].AddParagraph(":");
                para.Format.Font.Bold = true;
                

                // In hyperlink mode the value is both the File-type link target and its visible
                // text, shown blue, italic and underlined.
                if (!bHyperlink)
                {
                    para = oRow.Cells[2].AddParagraph(value);
                }
                else
                {
                    MigraDocCore.DocumentObjectModel.Hyperlink oLink = oRow.Cells[2].AddParagraph().AddHyperlink(value, HyperlinkType.File);
                    oLink.Font.Underline = Underline.Single;

                    if (bColoredVersion)
                    {
                        oLink.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Blue;
                    }
                    else
                    {
                        oLink.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Blue;
                    }
                    oLink.Font.Italic = true;
                    oLink.AddText(value);
                }

            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "Reportmodule_PDF : Add_ParameterValuePair() ", e);
                bReturn = false;
            }
            return bReturn;
        }


        /// <summary>
        /// Fills the primary header and footer of the section that is current at call time. The
        /// header gets the logo/title/logo table, and the footer gets FooterText and Date. Any
        /// exception is logged and returns false.
        /// </summary>
        public bool AddHeaderInfo(HeaderInfo headerInfo)
        {
            bool bReturn = true;

            try
            {
                MigraDocCore.DocumentObjectModel.HeaderFooter oHeaderFooter = m_DocSection.Headers.Primary;
                CreateHeader(oHeaderFooter.AddTable(), headerInfo);

                oHeaderFooter = m_DocSection.Footers.Primary;
                // FooterText is passed into the parameter named versionNumber, so the first footer
                // line shows whatever FooterText holds.
                CreateFooter(oHeaderFooter.AddTable(), headerInfo.FooterText, headerInfo.Date);             
                
            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ReportModule: AddHeaderInfo() ", e);
                bReturn = false;
            }
            return bReturn;
        }




        /// <summary>
        /// Adds an empty paragraph and then the image directly into the section at 1.5 cm height.
        /// Any exception while building the image is logged and the call returns false.
        /// </summary>
        public bool AddBrivatraLogo(ReportImage objImage)
        {
            bool bReturn = true;

            try
            {
                m_DocSection.AddParagraph();

                MigraDocCore.DocumentObjectModel.Shapes.Image oImage = m_DocSection.AddImage(ImageSource.FromFile(objImage.ImagePath));

                oImage.Height = "1.5cm";
                

            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ReportModule: AddBrivatraLogo() ", e);
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Adds an empty paragraph as vertical space. This is the one content method here without a
        /// try/catch.
        /// </summary>
        public void AddEmptyLine()
        {
            m_DocSection.AddParagraph();
        }

        /// <summary>
        /// Lays out one image block as a single-column table spanning A4_WIDTH. The one cell holds
        /// the title, a blank line, the image or a "No Image" placeholder, another blank line and
        /// the description.
        /// </summary>
        public bool AddSavedImages(ReportImage objImage)
        {
            bool bReturn = true;

            try
            {
                m_DocSection.AddParagraph();
                MigraDocCore.DocumentObjectModel.Tables.Table oTable = m_DocSection.AddTable();

                oTable.Format.Alignment = ParagraphAlignment.Left;
                oTable.BottomPadding = 5;
                MigraDocCore.DocumentObjectModel.Tables.Column column = oTable.AddColumn(A4_WIDTH);

                MigraDocCore.DocumentObjectModel.Tables.Row oRow = oTable.AddRow();
                oRow.BottomPadding = 5;
                

                // These formats are set on the cell, so they style every paragraph in it that has
                // no format of its own, including the title added just below.
                oRow.Cells[0].Format.Font.Name = m_TextFont;
                oRow.Cells[0].Format.Font.Size = m_FontSize_SubTitle;
                oRow.Cells[0].Format.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Black;
                oRow.Cells[0].Format.Font.Bold = true;

                oRow.Cells[0].Format.Alignment = ParagraphAlignment.Left;
                oRow.Cells[0].VerticalAlignment = VerticalAlignment.Center;
                oRow.Cells[0].AddParagraph(objImage.ImageTitle);
                oRow.Cells[0].AddParagraph("");

                // Without AutoSize the image keeps the full layout width. Only the width is set on
                // it here.
                double imageWidth = A4_WIDTH;
                if (File.Exists(objImage.ImagePath))
                {                   
                    MigraDocCore.DocumentObjectModel.Shapes.Image oImage = oRow.Cells[0].AddImage(ImageSource.FromFile(objImage.ImagePath));

                    oRow.Cells[0].VerticalAlignment = VerticalAlignment.Center;
                    oRow.Cells[0].Format.Alignment = ParagraphAlignment.Left;

                    oImage.Width = imageWidth;
                    // The caller's size is clamped and written back into objImage itself. Portrait
                    // example: ImgWidth 600 > 476.2 becomes 476, and ImgHeight 900 > 799.8 becomes
                    // (int)(799.8 - 150) = 649. Sizes within limits pass through unchanged.
                    if (!objImage.AutoSize)
                    {
                        if (objImage.ImgWidth > A4_WIDTH)
                        {
                            objImage.ImgWidth = (int)A4_WIDTH;
                        }
                        if (objImage.ImgHeight > A4_HEIGHT)
                        {
                            // An oversized height is cut to 150 pt less than the layout height,
                            // not to the layout height itself.
                            objImage.ImgHeight = (int)(A4_HEIGHT - 150);
                        }
                       
                        oImage.Width   =  objImage.ImgWidth;
                        oImage.Height =  objImage.ImgHeight;
                     }
                }
                else
                {
                    // When the image file is missing, the cell format is switched to gray 10 pt
                    // Arial bold. Because this is the cell-wide format, the title paragraph added
                    // earlier also takes it on.
                    oRow.Cells[0].AddParagraph("");
                    oRow.Cells[0].Format.Font.Name = "Arial";
                    oRow.Cells[0].Format.Font.Size = 10;
                    oRow.Cells[0].Format.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Gray;
                    oRow.Cells[0].Format.Font.Bold = true;

                    oRow.Cells[0].Format.Alignment = ParagraphAlignment.Left;
                    oRow.Cells[0].VerticalAlignment = VerticalAlignment.Center;
                    oRow.Cells[0].AddParagraph(" ------  No Image  ------");
                    oRow.Cells[0].AddParagraph("");
                }

                // The description goes last in the cell for both the image and the placeholder
                // branch.
                oRow.Cells[0].AddParagraph("");  
                oRow.Cells[0].AddParagraph(objImage.ImageDescription);

            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ReportModule: AddReportedImages() ", e);
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Adds a new section, which by MigraDoc's default starts a new page. All later Add_ calls
        /// and ReportSection go to that section. Headers and footers set earlier belong to the
        /// previous section object.
        /// </summary>
        public void StartNewPage()
        {
            try
            {
                m_DocSection = m_PdfDoc.AddSection();
            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ReportModule_PDF : StartNewPage() ", e);
            }
        }

        /// <summary>
        /// Builds a three-column header row: left logo, centered gray title, right logo. The
        /// columns take 20%, 60% and 20% of A4_WIDTH, about 95.2, 285.7 and 95.2 pt in portrait.
        /// </summary>
        private void CreateHeader(MigraDocCore.DocumentObjectModel.Tables.Table objTable, HeaderInfo headerInfo)
        {
            
            objTable.Borders.Color = MigraDocCore.DocumentObjectModel.Colors.Transparent;

            double colGap = A4_WIDTH * 0.2;

            MigraDocCore.DocumentObjectModel.Tables.Column oLeftColumn = objTable.AddColumn(colGap);
            oLeftColumn.Format.Alignment = ParagraphAlignment.Left;

            oLeftColumn = objTable.AddColumn(A4_WIDTH - colGap * 2);
            oLeftColumn.Format.Alignment = ParagraphAlignment.Center;
            oLeftColumn.Format.Font.Name = m_TextFont;

            oLeftColumn = objTable.AddColumn(colGap);
            oLeftColumn.Format.Alignment = ParagraphAlignment.Right;

            MigraDocCore.DocumentObjectModel.Tables.Row oRow = objTable.AddRow();


            MigraDocCore.DocumentObjectModel.ParagraphFormat oFormat = new MigraDocCore.DocumentObjectModel.ParagraphFormat();
            MigraDocCore.DocumentObjectModel.Paragraph para;
            // Each logo is added only if its file exists, so a missing path just leaves that side
            // empty. Its width, colGap − 5 ≈ 90.2 pt, leaves a small margin inside the column.
            if (File.Exists(headerInfo.ImagePathLeft))
            {
                MigraDocCore.DocumentObjectModel.Shapes.Image oImage = oRow.Cells[0].AddImage(ImageSource.FromFile(headerInfo.ImagePathLeft));
                oRow.Cells[0].VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Top;
                oRow.Cells[0].Format.Alignment = ParagraphAlignment.Center;

                oImage.Width = colGap - 5;
            }

            para = oRow.Cells[1].AddParagraph();
            // The title is sized with m_FontSize_Text rather than the title size. The extra empty
            // paragraph after it adds space inside the middle cell.
            para.AddFormattedText(headerInfo.Title, new MigraDocCore.DocumentObjectModel.Font(m_TextFont, m_FontSize_Text));
            para.Format.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Gray;
            oRow.Cells[1].VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Center;
            oRow.Cells[1].AddParagraph();


            if (File.Exists(headerInfo.ImagePathRight))
            {
                MigraDocCore.DocumentObjectModel.Shapes.Image oImage = oRow.Cells[2].AddImage(ImageSource.FromFile(headerInfo.ImagePathRight));
                oRow.Cells[2].Format.Alignment = ParagraphAlignment.Center;

                oRow.Cells[2].VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Center;

                oImage.Width = colGap - 5;
            }

            // Draws a 1 pt gray rule under all three cells so it runs across the whole header.
            // Each cell gets a 3 pt empty paragraph as a small gap above the rule.
            for (int i = 0; i < 3; i++)
            {
                oRow.Cells[i].Borders.Bottom.Visible = true;
                oRow.Cells[i].Borders.Bottom.Color = MigraDocCore.DocumentObjectModel.Colors.Gray;
                oRow.Cells[i].Borders.Bottom.Width = 1;

                MigraDocCore.DocumentObjectModel.Paragraph para1 = oRow.Cells[i].AddParagraph();
                para1.Format.Font = new MigraDocCore.DocumentObjectModel.Font(m_TextFont, 3);
            }
        }

        /// <summary>
        /// Builds a two-column footer: a centered text block at 90% of A4_WIDTH and a right-aligned
        /// page number at 10% (about 428.6 and 47.6 pt in portrait). Both are gray 8 pt Arial under
        /// a gray top rule.
        /// </summary>
        private void CreateFooter(MigraDocCore.DocumentObjectModel.Tables.Table objTable, string versionNumber, string date)
        {
            MigraDocCore.DocumentObjectModel.Tables.Column columns = objTable.AddColumn(A4_WIDTH * 0.9);
            columns.Borders.Color = MigraDocCore.DocumentObjectModel.Colors.Transparent;
            columns.Format.Shading.Color = MigraDocCore.DocumentObjectModel.Colors.Transparent;
            columns.Format.Font.Name = "Arial";
            columns.Format.Font.Size = 8;
            columns.Format.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Gray;

            columns = objTable.AddColumn(A4_WIDTH * 0.1);
            columns.Borders.Color = MigraDocCore.DocumentObjectModel.Colors.Transparent;
            columns.Format.Shading.Color = MigraDocCore.DocumentObjectModel.Colors.Transparent;
            columns.Format.Font.Name = "Arial";
            columns.Format.Font.Size = 8;
            columns.Format.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Gray;

            MigraDocCore.DocumentObjectModel.Tables.Row oRow = objTable.AddRow();

            // A 3 pt empty paragraph puts a small gap between the top rule and the footer text.
            MigraDocCore.DocumentObjectModel.Paragraph para = oRow.Cells[0].AddParagraph();
            para.Format.Font = new MigraDocCore.DocumentObjectModel.Font(m_TextFont, 3);


            oRow.Cells[0].AddParagraph( versionNumber);
            oRow.Cells[0].Format.Font.Size = 8;
            oRow.Cells[0].Format.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;
            oRow.Cells[0].VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Bottom;

            // The date line is prefixed with "Date: ". Repeating the size and alignment settings
            // leaves the cell format the same as after the first line.
            oRow.Cells[0].AddParagraph( "Date: "+ date);
            oRow.Cells[0].Format.Font.Size = 8;
            oRow.Cells[0].Format.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center; ;
            oRow.Cells[0].VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Bottom; ;
            oRow.Cells[0].Borders.Top.Visible = true;
            oRow.Cells[0].Borders.Top.Color = MigraDocCore.DocumentObjectModel.Colors.Gray;

            MigraDocCore.DocumentObjectModel.Paragraph pageNo = oRow.Cells[1].AddParagraph("Page:    ");
            // The page field is filled with the current page number when the document is rendered,
            // not when this method runs.
            pageNo.AddPageField();
            oRow.Cells[1].Format.Font.Size = 8;
            oRow.Cells[1].Format.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Right;
            oRow.Cells[1].VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Center;
            oRow.Cells[1].Borders.Top.Visible = true;
            oRow.Cells[1].Borders.Top.Color = MigraDocCore.DocumentObjectModel.Colors.Gray;


        }
        /// <summary>
        /// Appends an optional heading and a bordered table. The widths in reportTable.Size are
        /// percentages of A4_WIDTH, and a table narrower than 100% is centered with a blank spacer
        /// column. Null cells are replaced by "Invalid" in the caller's own lists. Any exception is
        /// logged and returns false.
        /// </summary>
        public bool AddReportTable(ReportTable reportTable)
        {
            try
            {
                string tableHeading = reportTable.TableHeader;
                List<string> headerRow = reportTable.HeaderRow;
                List<List<string>> tableData = reportTable.TableData;
                List<int> tableSize = reportTable.Size;

                // The empty paragraph separates the table from whatever precedes it. The heading,
                // when requested, is bold, underlined and at m_FontSize_TableHead.
                m_DocSection.AddParagraph();
                if (reportTable.TableHeadingRequired)
                {
                    MigraDocCore.DocumentObjectModel.Paragraph oParaTableHead = m_DocSection.AddParagraph(tableHeading);

                    oParaTableHead.Format.Font.Name = m_TextFont;
                    oParaTableHead.Format.Font.Size = m_FontSize_TableHead;
                    oParaTableHead.Format.Font.Bold = true;
                    if (bColoredVersion)
                    {
                        oParaTableHead.Format.Borders.Color = MigraDocCore.DocumentObjectModel.Colors.White;
                        oParaTableHead.Format.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Black;
                    }
                    else
                    {
                        oParaTableHead.Format.Borders.Color = MigraDocCore.DocumentObjectModel.Colors.Lavender;
                        oParaTableHead.Format.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Black;
                    }
                    oParaTableHead.Format.Font.Underline = Underline.Single;
                    oParaTableHead.Format.Alignment = ParagraphAlignment.Left;

                    m_DocSection.AddParagraph();
                }

                MigraDocCore.DocumentObjectModel.Tables.Table unitTable = m_DocSection.AddTable();
                unitTable.Borders.Visible = true;


                unitTable.Format.Font.Name = m_TextFont;
                unitTable.Format.Font.Size = m_FontSize_Text;


                // This check runs after the heading and the empty table are already in the
                // section, so returning false here leaves both in the document.
                if (headerRow.Count == 0) return false;

                // totalSize is the sum of the Size entries plus an equal share for each header
                // column beyond them. Example: Size [30,30] with 2 headers gives 60; Size [50]
                // with 3 headers gives 50 + 2 × 33.3 = 116.7; no Size and 4 headers gives 100.
                double totalSize = 0;

                for (int i = 0; i < tableSize.Count; i++)
                {
                    totalSize += tableSize[i];
                }
                // Header columns beyond the Size list take an equal share each.
                totalSize += Math.Max(headerRow.Count - tableSize.Count, 0) * 100.0 / headerRow.Count;

                bool bFirstColumnBlank = false;
                double balanceToAdjust = 0;

                // Below 100%, half of the unused width becomes a borderless, unshaded spacer
                // column on the left, which centers the table. With a total of 60 the spacer is
                // 20% (about 95.2 pt in portrait) and the two columns take 30% each (about 142.9
                // pt). At 100 or more no spacer is added and the table can be wider than A4_WIDTH.
                if (totalSize < 100)
                {
                    bFirstColumnBlank = true;
                    balanceToAdjust = (100 - totalSize) / 2;

                    MigraDocCore.DocumentObjectModel.Tables.Column columns = unitTable.AddColumn((balanceToAdjust * A4_WIDTH) / 100);

                    columns.Borders.Top.Visible = false;
                    columns.Borders.Bottom.Visible = false;
                    columns.Borders.Left.Visible = false;
                    columns.Shading.Visible = false;
                }

                for (int i = 0; i < headerRow.Count; i++)
                {


                    double eachColumnSize = 100.0 / headerRow.Count;
                    // Header columns beyond the Size list fall back to an equal share, 100 divided
                    // by the header count, used as a percentage.
                    if (i < tableSize.Count)
                    {
                        eachColumnSize = tableSize[i];
                    }

                    MigraDocCore.DocumentObjectModel.Tables.Column columns = unitTable.AddColumn((eachColumnSize * A4_WIDTH) / 100);
                }

                // HeadingFormat makes MigraDoc repeat this row at the top of each page the table
                // spans.
                MigraDocCore.DocumentObjectModel.Tables.Row oTableRow = unitTable.AddRow();
                oTableRow.HeadingFormat = true;

                oTableRow.BottomPadding = 3;
                oTableRow.TopPadding = 3;


                if (bColoredVersion)
                {
                    oTableRow.Shading.Color = TableTitleColor;
                    oTableRow.Format.Font.Color = FontColor;
                }
                else
                {
                    oTableRow.Shading.Color = MigraDocCore.DocumentObjectModel.Colors.Lavender;
                    oTableRow.Format.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Black;
                }

                oTableRow.Shading.Visible = true;
                oTableRow.Format.Font.Bold = true;

                // With a spacer, column 0 stays empty and unshaded, and headers and data are
                // shifted one column to the right.
                int iCol = 0;
                if (bFirstColumnBlank == true)
                {
                    oTableRow.Cells[iCol].Shading.Visible = false;
                    iCol++;
                }

                for (int i = 0; i < headerRow.Count; i++, iCol++)
                {
                    oTableRow.Cells[iCol].AddParagraph(headerRow[i]);
                }

                // Each data row fills cells from the first real column in list order. A row with
                // fewer cells than headers leaves the rest empty.
                for (int i = 0; i < tableData.Count; i++)
                {
                    oTableRow = unitTable.AddRow();

                    iCol = 0;
                    if (bFirstColumnBlank)
                    {
                        iCol++;
                    }

                    List<string> tempRow = tableData[i];

                    for (int j = 0; j < tempRow.Count; j++, iCol++)
                    {
                        // The replacement is stored back into tableData, so the caller's list no
                        // longer holds the null after this call.
                        if (tempRow[j] == null)
                        {
                            tempRow[j] = "Invalid";
                        }
                        oTableRow.Cells[iCol].AddParagraph(tempRow[j]);
                    }
                }

                return true;

            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ReportModule : CreateReportTable() ", e);
                return false;
            }
        }

        /// <summary>
        /// Builds the same centered table as AddReportTable, with two columns treated specially.
        /// The second data column becomes a bookmark link built from the first column and optional
        /// condition ids. The column headed "Results" gets Pass/Fail coloring. Rows are matched to
        /// reportTable.m_HyperLink by index.
        /// </summary>
        public bool AddReportTableMain(ReportTable reportTable)
        {
            try
            {
                string tableHeading = reportTable.TableHeader;
                List<string> headerRow = reportTable.HeaderRow;
                List<List<string>> tableData = reportTable.TableData;
                List<string> hyperLink = reportTable.m_HyperLink;
                List<int> tableSize = reportTable.Size;

                m_DocSection.AddParagraph();
                if (reportTable.TableHeadingRequired)
                {
                    MigraDocCore.DocumentObjectModel.Paragraph oParaTableHead = m_DocSection.AddParagraph(tableHeading);

                    oParaTableHead.Format.Font.Name = m_TextFont;
                    oParaTableHead.Format.Font.Size = m_FontSize_TableHead;
                    oParaTableHead.Format.Font.Bold = true;

                    oParaTableHead.Format.Font.Underline = Underline.Single;
                    oParaTableHead.Format.Alignment = ParagraphAlignment.Left;

                    m_DocSection.AddParagraph();
                }

                MigraDocCore.DocumentObjectModel.Tables.Table unitTable = m_DocSection.AddTable();
                unitTable.Borders.Visible = true;


                unitTable.Format.Font.Name = m_TextFont;
                unitTable.Format.Font.Size = m_FontSize_Text;


                if (headerRow.Count == 0) return false;

                double totalSize = 0;

                for (int i = 0; i < tableSize.Count; i++)
                {
                    totalSize += tableSize[i];
                }
                totalSize += Math.Max(headerRow.Count - tableSize.Count, 0) * 100.0 / headerRow.Count;

                bool bFirstColumnBlank = false;
                double balanceToAdjust = 0;

                if (totalSize < 100)
                {
                    bFirstColumnBlank = true;
                    balanceToAdjust = (100 - totalSize) / 2;

                    MigraDocCore.DocumentObjectModel.Tables.Column columns = unitTable.AddColumn((balanceToAdjust * A4_WIDTH) / 100);

                    columns.Borders.Top.Visible = false;
                    columns.Borders.Bottom.Visible = false;
                    columns.Borders.Left.Visible = false;
                    columns.Shading.Visible = false;
                }

                for (int i = 0; i < headerRow.Count; i++)
                {


                    double eachColumnSize = 100.0 / headerRow.Count;
                    if (i < tableSize.Count)
                    {
                        eachColumnSize = tableSize[i];
                    }

                    MigraDocCore.DocumentObjectModel.Tables.Column columns = unitTable.AddColumn((eachColumnSize * A4_WIDTH) / 100);
                }

                MigraDocCore.DocumentObjectModel.Tables.Row oTableRow = unitTable.AddRow();
                oTableRow.HeadingFormat = true;

                if (bColoredVersion)
                {
                    oTableRow.Shading.Color = TableTitleColor;
                    oTableRow.Format.Font.Color = FontColor;
                }
                else
                {
                    oTableRow.Shading.Color = MigraDocCore.DocumentObjectModel.Colors.Lavender;
                    oTableRow.Format.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Black;
                }

                oTableRow.Shading.Visible = true;
                oTableRow.Format.Font.Bold = true;

                oTableRow.BottomPadding = 3;
                oTableRow.TopPadding = 3;


                MigraDocCore.DocumentObjectModel.Tables.Row oTableRow1 = oTableRow;
                int iCol = 0;
                if (bFirstColumnBlank == true)
                {
                    oTableRow.Cells[iCol].Shading.Visible = false;
                    iCol++;
                }
                // iCol1 is the header index of "Results" after trimming. If no such header exists
                // it stays 0, and the first data column gets the result styling instead.
                int iCol1 = 0;
                for (int i = 0; i < headerRow.Count; i++, iCol++)
                {
                    oTableRow.Cells[iCol].AddParagraph(headerRow[i]);
                    if (headerRow[i].Trim() == "Results")
                    {
                        iCol1 = i;
                    }
                }



                for (int i = 0; i < tableData.Count; i++)
                {
                    oTableRow = unitTable.AddRow();

                    iCol = 0;
                    if (bFirstColumnBlank)
                    {
                        iCol++;
                    }

                    List<string> tempRow = tableData[i];
                    // sLoc holds this row's first data value so the link column that follows can
                    // build its target from it.
                    string sLoc = "";
                    for (int j = 0; j < tempRow.Count; j++, iCol++)
                    {
                        if (tempRow[j] == null)
                        {
                            tempRow[j] = "Invalid";
                        }

                        // j1 is the cell column of the first data value: 1 when a spacer column
                        // exists, 0 otherwise. The check therefore compares cell columns, not data
                        // indexes.
                        int j1 = 0;
                        if (bFirstColumnBlank)
                        {
                            j1 = 1;
                        }
                        else
                        {
                            j1 = 0;
                        }
                        if (iCol == j1)
                        {
                            sLoc = tempRow[j];
                        }

                        // The column after sLoc becomes a bookmark link whose target is "sLoc.
                        // text", run through RemoveSpecialVar. It resolves only when Add_SubTitle
                        // was called with a BookmarkName that normalizes to the same string.
                        if (iCol == j1 + 1)
                        {
                            // Rows with more than five values carry condition ids from index 5
                            // onward. Values equal to "N/A" are dropped and the rest are joined
                            // with commas; e.g. [..., "C1", "N/A", "C2"] gives "C1,C2".
                            if (tempRow.Count > 5)
                            {
                                string sCondId = "";
                                for (int iCondID = 5; iCondID < tempRow.Count; iCondID++)
                                {
                                    if (tempRow[iCondID] != "N/A")
                                    {
                                        sCondId = sCondId + tempRow[iCondID] + ",";
                                    }
                                }

                                if (sCondId.Length > 0)
                                {
                                    sCondId = sCondId.Remove(sCondId.Length - 1);
                                    // With ids present the target becomes "sLoc. text [ids]"; e.g.
                                    // "3", "Check A" and "C1,C2" give "3. Check A [C1,C2]". After
                                    // RemoveSpecialVar this is "3____Check__A____C1,C2__".
                                    string strDes = sLoc + ". " + tempRow[j];

                                    try
                                    {
                                        if (sCondId != "" && sCondId != null)
                                        {
                                            strDes = sLoc + ". " + tempRow[j] + " [" + sCondId + "]";
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                    }

                                    // A non-empty m_HyperLink entry for this row replaces the id
                                    // list. Its "Any" tokens are removed, each remaining part is
                                    // mapped through FWAppObj.GetConditionVarReportField, and the
                                    // results are re-joined. If nothing is left, the target drops
                                    // the bracket part.
                                    if (!string.IsNullOrEmpty(hyperLink[i]))
                                    {
                                        string sCondIdString = hyperLink[i].Replace("Any,", "").Replace(",Any", "").Replace("Any", "");
                                        try
                                        {
                                            string[] arrArgs = sCondIdString.Split(',');
                                            string sDataReturn = "";
                                            for (int iCnt = 0; iCnt < arrArgs.Length; iCnt++)
                                            {
                                                sDataReturn = sDataReturn + FWAppObj.GetConditionVarReportField(arrArgs[iCnt]) + ",";
                                            }
                                            // Trimming commas removes the trailing separator added
                                            // by the loop. Empty parts between commas stay in the
                                            // joined string.
                                            sCondIdString = sDataReturn.Trim(',');
                                        }
                                        catch
                                        {

                                        }

                                        try
                                        {
                                            if (sCondIdString != "" && sCondIdString != null)
                                            {
                                                strDes = sLoc + ". " + tempRow[j] + " [" + sCondIdString + "]";
                                            }
                                            else
                                            {
                                                strDes = sLoc + ". " + tempRow[j];                                             
                                            }

                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                    }
                                    // The link shows only the cell text; the ids appear only in
                                    // the bookmark target. It is styled blue, italic and
                                    // underlined.
                                    MigraDocCore.DocumentObjectModel.Hyperlink oLink = oTableRow.Cells[iCol].AddParagraph().AddHyperlink(RemoveSpecialVar( strDes), HyperlinkType.Bookmark);
                                    oLink.Font.Underline = Underline.Single;


                                    if (bColoredVersion)
                                    {
                                        oLink.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Blue;
                                    }
                                    else
                                    {
                                        oLink.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Blue;
                                    }


                                    oLink.Font.Italic = true;
                                    oLink.AddText(tempRow[j]);

                                }
                                else
                                {
                                    // Rows that have extra columns whose values are all "N/A" link
                                    // to the plain "sLoc. text" target.
                                    MigraDocCore.DocumentObjectModel.Hyperlink oLink = oTableRow.Cells[iCol].AddParagraph().AddHyperlink(RemoveSpecialVar(sLoc+". "+tempRow[j]), HyperlinkType.Bookmark);
                                    oLink.Font.Underline = Underline.Single;
                                    oLink.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Blue;
                                    oLink.Font.Italic = true;
                                    oLink.AddText(tempRow[j]);
                                }
                            }
                            else
                            {
                                // Rows with five values or fewer link to the plain "sLoc. text"
                                // target with no condition ids.
                                MigraDocCore.DocumentObjectModel.Hyperlink oLink = oTableRow.Cells[iCol].AddParagraph().AddHyperlink(RemoveSpecialVar(sLoc+". "+tempRow[j]), HyperlinkType.Bookmark);
                                oLink.Font.Underline = Underline.Single;
                                oLink.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Blue;
                                oLink.Font.Italic = true;
                                oLink.AddText(tempRow[j]);
                            }


                        }
                        else
                        {
                            // All other cells are plain text. The Results styling applies only
                            // when this cell's data index matches the Results header index, and
                            // only in the colored version.
                            MigraDocCore.DocumentObjectModel.Paragraph o = oTableRow.Cells[iCol].AddParagraph(tempRow[j]);

                            if (j == iCol1)
                            {
                                if (bColoredVersion)
                                {
                                    // "Pass" is tested before "Fail", so text containing both gets
                                    // the green style. Any other text gets white-on-blue.
                                    if (tempRow[j].Contains("Pass"))
                                    {
                                        o.Format.Borders.Color = MigraDocCore.DocumentObjectModel.Colors.LightGreen;
                                        o.Format.Font.Color = MigraDocCore.DocumentObjectModel.Colors.LightGreen;
                                        o.Format.Font.Bold = true;

                                        o.Format.Alignment = ParagraphAlignment.Center;
                                        o.Format.Shading.Color = MigraDocCore.DocumentObjectModel.Colors.DarkGreen;
                                    }

                                    else if (tempRow[j].Contains("Fail"))
                                    {
                                        o.Format.Borders.Color = MigraDocCore.DocumentObjectModel.Colors.LightPink;
                                        o.Format.Font.Color = MigraDocCore.DocumentObjectModel.Colors.LightPink;
                                        o.Format.Font.Bold = true;

                                        o.Format.Alignment = ParagraphAlignment.Center;
                                        o.Format.Shading.Color = MigraDocCore.DocumentObjectModel.Colors.Red;
                                    }
                                    else
                                    {
                                        o.Format.Borders.Color = MigraDocCore.DocumentObjectModel.Colors.DarkBlue;
                                        o.Format.Font.Color = MigraDocCore.DocumentObjectModel.Colors.White;
                                        o.Format.Font.Bold = true;

                                        o.Format.Alignment = ParagraphAlignment.Center;
                                        o.Format.Shading.Color = new MigraDocCore.DocumentObjectModel.Color(255, 22, 91, 170);
                                    }

                                }
                            }

                        }

                    }
                }

                return true;

            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ReportModule : CreateReportTable() ", e);
                return false;
            }
        }

        /// <summary>
        /// Lays out the same centered, bordered table as AddReportTable, with the same colored or
        /// Lavender header row, plain text cells and "Invalid" for null cells.
        /// </summary>
        public bool AddTableAsData(ReportTable reportTable)
        {
            try
            {
                string tableHeading = reportTable.TableHeader;
                List<string> headerRow = reportTable.HeaderRow;
                List<List<string>> tableData = reportTable.TableData;
                List<int> tableSize = reportTable.Size;

                m_DocSection.AddParagraph();
                if (reportTable.TableHeadingRequired)
                {
                    MigraDocCore.DocumentObjectModel.Paragraph oParaTableHead = m_DocSection.AddParagraph(tableHeading);

                    oParaTableHead.Format.Font.Name = m_TextFont;
                    oParaTableHead.Format.Font.Size = m_FontSize_TableHead;
                    oParaTableHead.Format.Font.Bold = true;
                    if (bColoredVersion)
                    {
                        oParaTableHead.Format.Borders.Color = MigraDocCore.DocumentObjectModel.Colors.White;
                        oParaTableHead.Format.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Black;
                    }
                    else
                    {
                        oParaTableHead.Format.Borders.Color = MigraDocCore.DocumentObjectModel.Colors.Lavender;
                        oParaTableHead.Format.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Black;
                    }
                    oParaTableHead.Format.Font.Underline = Underline.Single;
                    oParaTableHead.Format.Alignment = ParagraphAlignment.Left;

                    m_DocSection.AddParagraph();
                }

                MigraDocCore.DocumentObjectModel.Tables.Table unitTable = m_DocSection.AddTable();
                unitTable.Borders.Visible = true;


                unitTable.Format.Font.Name = m_TextFont;
                unitTable.Format.Font.Size = m_FontSize_Text;


                if (headerRow.Count == 0) return false;

                double totalSize = 0;

                for (int i = 0; i < tableSize.Count; i++)
                {
                    totalSize += tableSize[i];
                }
                totalSize += Math.Max(headerRow.Count - tableSize.Count, 0) * 100.0 / headerRow.Count;

                bool bFirstColumnBlank = false;
                double balanceToAdjust = 0;

                if (totalSize < 100)
                {
                    bFirstColumnBlank = true;
                    balanceToAdjust = (100 - totalSize) / 2;

                    MigraDocCore.DocumentObjectModel.Tables.Column columns = unitTable.AddColumn((balanceToAdjust * A4_WIDTH) / 100);

                    columns.Borders.Top.Visible = false;
                    columns.Borders.Bottom.Visible = false;
                    columns.Borders.Left.Visible = false;
                    columns.Shading.Visible = false;
                }

                for (int i = 0; i < headerRow.Count; i++)
                {


                    double eachColumnSize = 100.0 / headerRow.Count;
                    if (i < tableSize.Count)
                    {
                        eachColumnSize = tableSize[i];
                    }

                    MigraDocCore.DocumentObjectModel.Tables.Column columns = unitTable.AddColumn((eachColumnSize * A4_WIDTH) / 100);
                }

                MigraDocCore.DocumentObjectModel.Tables.Row oTableRow = unitTable.AddRow();
                oTableRow.HeadingFormat = true;

                oTableRow.BottomPadding = 3;
                oTableRow.TopPadding = 3;


                if (bColoredVersion)
                {
                    oTableRow.Shading.Color = TableTitleColor;
                    oTableRow.Format.Font.Color = FontColor;
                }
                else
                {
                    oTableRow.Shading.Color = MigraDocCore.DocumentObjectModel.Colors.Lavender;
                    oTableRow.Format.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Black;
                }

                oTableRow.Shading.Visible = true;

                oTableRow.Format.Font.Bold = true;

                int iCol = 0;
                if (bFirstColumnBlank == true)
                {
                    oTableRow.Cells[iCol].Shading.Visible = false;
                    iCol++;
                }

                for (int i = 0; i < headerRow.Count; i++, iCol++)
                {
                    oTableRow.Cells[iCol].AddParagraph(headerRow[i]);
                }

                for (int i = 0; i < tableData.Count; i++)
                {
                    oTableRow = unitTable.AddRow();

                    iCol = 0;
                    if (bFirstColumnBlank)
                    {
                        iCol++;
                    }

                    List<string> tempRow = tableData[i];

                    for (int j = 0; j < tempRow.Count; j++, iCol++)
                    {
                        if (tempRow[j] == null)
                        {
                            tempRow[j] = "Invalid";
                        }
                        oTableRow.Cells[iCol].AddParagraph(tempRow[j]);
                    }
                }

                return true;

            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ReportModule : CreateReportTable() ", e);
                return false;
            }
        }

        /// <summary>
        /// Same width and centering logic as AddReportTable. The header row is always Lavender with
        /// the default font color, has no extra row padding, and the heading paragraph gets no
        /// color settings.
        /// </summary>
        public bool AddReportTable_Colored(ReportTable reportTable)
        {
            try
            {
                string tableHeading = reportTable.TableHeader;
                List<string> headerRow = reportTable.HeaderRow;
                List<List<string>> tableData = reportTable.TableData;
                List<int> tableSize = reportTable.Size;

                m_DocSection.AddParagraph();
                if (reportTable.TableHeadingRequired)
                {
                    MigraDocCore.DocumentObjectModel.Paragraph oParaTableHead = m_DocSection.AddParagraph(tableHeading);

                    oParaTableHead.Format.Font.Name = m_TextFont;
                    oParaTableHead.Format.Font.Size = m_FontSize_TableHead;
                    oParaTableHead.Format.Font.Bold = true;

                    oParaTableHead.Format.Font.Underline = Underline.Single;
                    oParaTableHead.Format.Alignment = ParagraphAlignment.Left;

                    m_DocSection.AddParagraph();
                }

                MigraDocCore.DocumentObjectModel.Tables.Table unitTable = m_DocSection.AddTable();
                unitTable.Borders.Visible = true;


                unitTable.Format.Font.Name = m_TextFont;
                unitTable.Format.Font.Size = m_FontSize_Text  ;


                if (headerRow.Count == 0) return false;

                double totalSize = 0;

                for (int i = 0; i < tableSize.Count; i++)
                {
                    totalSize += tableSize[i];
                }
                totalSize += Math.Max(headerRow.Count - tableSize.Count, 0) * 100.0 / headerRow.Count;

                bool bFirstColumnBlank = false;
                double balanceToAdjust = 0;

                if (totalSize < 100)
                {
                    bFirstColumnBlank = true;
                    balanceToAdjust = (100 - totalSize) / 2;

                    MigraDocCore.DocumentObjectModel.Tables.Column columns = unitTable.AddColumn((balanceToAdjust * A4_WIDTH) / 100);

                    columns.Borders.Top.Visible = false;
                    columns.Borders.Bottom.Visible = false;
                    columns.Borders.Left.Visible = false;
                    columns.Shading.Visible = false;
                }

                for (int i = 0; i < headerRow.Count; i++)
                {


                    double eachColumnSize = 100.0 / headerRow.Count;
                    if (i < tableSize.Count)
                    {
                        eachColumnSize = tableSize[i];
                    }

                    MigraDocCore.DocumentObjectModel.Tables.Column columns = unitTable.AddColumn((eachColumnSize * A4_WIDTH) / 100);
                }

                MigraDocCore.DocumentObjectModel.Tables.Row oTableRow = unitTable.AddRow();
                oTableRow.HeadingFormat = true;
                oTableRow.Shading.Color = MigraDocCore.DocumentObjectModel.Colors.Lavender;
                oTableRow.Shading.Visible = true;

                oTableRow.Format.Font.Bold = true;

                int iCol = 0;
                if (bFirstColumnBlank == true)
                {
                    oTableRow.Cells[iCol].Shading.Visible = false;
                    iCol++;
                }

                for (int i = 0; i < headerRow.Count; i++, iCol++)
                {
                    oTableRow.Cells[iCol].AddParagraph(headerRow[i]);
                }

                for (int i = 0; i < tableData.Count; i++)
                {
                    oTableRow = unitTable.AddRow();

                    iCol = 0;
                    if (bFirstColumnBlank)
                    {
                        iCol++;
                    }

                    List<string> tempRow = tableData[i];

                    for (int j = 0; j < tempRow.Count; j++, iCol++)
                    {
                        if (tempRow[j] == null)
                        {
                            tempRow[j] = "Invalid";
                        }
                        oTableRow.Cells[iCol].AddParagraph(tempRow[j]);
                    }
                }

                return true;

            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ReportModule : CreateReportTable() ", e);
                return false;
            }
        }

        /// <summary>
        /// Renders the whole document to PDF and saves it to fileName. Failed saves ask the user to
        /// close the old file and retry; giving up or running out of attempts logs the error and
        /// returns false.
        /// </summary>
        public bool SaveReportToFile(string fileName)
        {
            try
            {
                // The true argument asks the renderer for Unicode text encoding.
                PdfDocumentRenderer oRenderer = new PdfDocumentRenderer(true);

                oRenderer.Document = m_PdfDoc;
                // RenderDocument must run before oRenderer.PdfDocument is used; the layout and
                // trim settings below are applied to that rendered document.
                oRenderer.RenderDocument();

                oRenderer.PdfDocument.PageLayout = PdfSharpCore.Pdf.PdfPageLayout.OneColumn;
                oRenderer.PdfDocument.Settings.TrimMargins.Left = 10;


                string sReportFilePath = fileName;
                FWAppObj.SetVar("", sReportFilePath);

                // At most three save attempts are made. A failure at i = 1 or 2 asks the user, and
                // OK retries with the next i while Cancel throws. A failure at i = 3 throws
                // without asking. Each throw lands in the outer catch, which logs and returns
                // false.
                int i = 1;
                while (i < 5)
                {
                    try
                    {
                        oRenderer.PdfDocument.Save(sReportFilePath);
                        // CurrentReportFile is set only after a save succeeds, so it never names a
                        // file that was not written.
                        FWAppObj.SetVar("CurrentReportFile", sReportFilePath);
                        break;
                    }
                    catch (Exception ex)
                    {
                        if (i == 3)
                        {
                            throw new AppFrameworkException("Report Generation Cancelled. Error in Saving Report file");
                        }
                        else
                        {
                            if (FWAppObj.ShowMessage("Error in Saving Report file. Please close previous report file and click OK to Save again or Cancel report generation", "Report Error", "OKCancel") == "OK")
                            {
                                //retry code
                            }
                            else
                            {
                                throw new AppFrameworkException("Error in Saving Report file");
                            }
                        }
                    }
                    i++;
                }
                return true;

            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ReportModulePDF : SaveReportToFile(string fileName)", e);
                return false;

            }
        }

        /// <summary>
        /// Builds one table that interleaves two ReportTables. Its heading, columns and widths come
        /// from reportTable1. After each first-table row it adds a light-blue header row for
        /// reportTable2 and then that table's next entry, written three cells per row.
        /// </summary>
        public bool AddMultipleReportTable(ReportTable reportTable1, ReportTable reportTable2)
        {
            try
            {
                string tableHeading = reportTable1.TableHeader;
                List<string> headerRow = reportTable1.HeaderRow;
                List<List<string>> tableData = reportTable1.TableData;
                List<int> tableSize = reportTable1.Size;

                string tableHeading2 = reportTable2.TableHeader;
                List<string> headerRow2 = reportTable2.HeaderRow;
                List<List<string>> tableData2 = reportTable2.TableData;
                List<int> tableSize2 = reportTable2.Size;

                m_DocSection.AddParagraph();
                if (reportTable1.TableHeadingRequired)
                {
                  
                    MigraDocCore.DocumentObjectModel.Paragraph oParaTableHead = m_DocSection.AddParagraph(tableHeading);

                    oParaTableHead.Format.Font.Name = m_TextFont;
                    oParaTableHead.Format.Font.Size = m_FontSize_TableHead;
                    oParaTableHead.Format.Font.Bold = true;

                    oParaTableHead.Format.Font.Underline = Underline.Single;
                    oParaTableHead.Format.Alignment = ParagraphAlignment.Left;

                    m_DocSection.AddParagraph();
                }

                MigraDocCore.DocumentObjectModel.Tables.Table unitTable = m_DocSection.AddTable();
                unitTable.Borders.Visible = true;


                unitTable.Format.Font.Name = m_TextFont;
                unitTable.Format.Font.Size = m_FontSize_Text;


                if (headerRow.Count == 0) return false;

                double totalSize = 0;

                for (int i = 0; i < tableSize.Count; i++)
                {
                    totalSize += tableSize[i];
                }
                totalSize += Math.Max(headerRow.Count - tableSize.Count, 0) * 100.0 / headerRow.Count;

                bool bFirstColumnBlank = false;
                double balanceToAdjust = 0;

                // This uses <= rather than <, so a total of exactly 100 still adds a spacer column
                // of zero width. The second table's data rows are written only when a spacer
                // exists.
                if (totalSize <= 100)
                {
                    bFirstColumnBlank = true;
                    balanceToAdjust = (100 - totalSize) / 2;

                    MigraDocCore.DocumentObjectModel.Tables.Column columns = unitTable.AddColumn((balanceToAdjust * A4_WIDTH) / 100);

                    columns.Borders.Top.Visible = false;
                    columns.Borders.Bottom.Visible = false;
                    columns.Borders.Left.Visible = false;
                    columns.Shading.Visible = false;
                }

                for (int i = 0; i < headerRow.Count; i++)
                {


                    double eachColumnSize = 100.0 / headerRow.Count;
                    if (i < tableSize.Count)
                    {
                        eachColumnSize = tableSize[i];
                    }

                    MigraDocCore.DocumentObjectModel.Tables.Column columns = unitTable.AddColumn((eachColumnSize * A4_WIDTH) / 100);
                }

                MigraDocCore.DocumentObjectModel.Tables.Row oTableRow = unitTable.AddRow();
                oTableRow.HeadingFormat = true;
                oTableRow.Shading.Color = MigraDocCore.DocumentObjectModel.Colors.Lavender;
                oTableRow.Shading.Visible = true;

                oTableRow.Format.Font.Bold = true;

                int iCol = 0;
                int temp1 = 0;

                if (bFirstColumnBlank == true)
                {
                    oTableRow.Cells[iCol].Shading.Visible = false;
                    iCol++;
                }

                for (int i = 0; i < headerRow.Count; i++, iCol++)
                {
                    oTableRow.Cells[iCol].AddParagraph(headerRow[i]);
                }                

                int j = 0;
                for (int i = 0; i < tableData.Count; i++)
                {                   
                    // Only the first data row is created here. Each later row comes from the
                    // AddRow at the end of the previous iteration.
                    if (i == 0)
                    {
                        oTableRow = unitTable.AddRow();
                    }

                    iCol = 0;
                    if (bFirstColumnBlank)
                    {
                        iCol++;
                    }

                    List<string> tempRow = tableData[i];

                    for (int k = 0; k < tempRow.Count; k++, iCol++)
                    {
                        if (tempRow[k] == null)
                        {
                            tempRow[k] = "Invalid";
                        }
                        oTableRow.Cells[iCol].AddParagraph(tempRow[k]);
                    }

                    // The second table's header cells start at cell column 2, i.e. one column to
                    // the right of the first table's first data column when a spacer is present.
                    // The table needs at least headerRow2.Count + 2 columns.
                    temp1 = 2;

                    //For second table
                    {
                        oTableRow = unitTable.AddRow();
                        for (int cnt = 0; cnt < headerRow2.Count; cnt++, temp1++)
                        {
                            oTableRow.HeadingFormat = true;
                            oTableRow.Shading.Color = MigraDocCore.DocumentObjectModel.Colors.LightBlue;
                            oTableRow.Shading.Visible = true;

                            oTableRow.Format.Font.Bold = true;

                            oTableRow.Cells[temp1].AddParagraph(headerRow2[cnt]);
                        }

                        // j is declared outside the outer loop, so each first-table row continues
                        // with the next unread entry of tableData2 instead of starting over.
                        for (; j < tableData2.Count; j++)
                        {
                            List<string> tempRow1 = tableData2[j];                            
                            int j1 = 0;


                            // Each pass adds a row and copies the next three values into cell
                            // columns 2 to 4. Example: a 6-value entry fills two rows, breaking
                            // once j1 reaches 6, since 6/3 == 6/3. A 3-value entry fills one row.
                            for (int k = 0; k < tempRow1.Count; k++, temp1++)
                            {
                                oTableRow = unitTable.AddRow();
                                temp1 = 1;
                                if (bFirstColumnBlank)
                                {
                                    for (int k1 = 0; k1 < 3;k1++, j1++)
                                    {
                                        temp1++;
                                        if (tempRow1[j1] == null)
                                        {
                                            tempRow1[j1] = "Invalid";
                                        }
                                        oTableRow.Cells[temp1].AddParagraph(tempRow1[j1]);
                                    }
                                }
                                if (tempRow1.Count/3 == j1 /3)
                                {
                                    break;
                                }
                            }
                            // An entry whose length is not a multiple of three leaves j1 short of
                            // its count. The loop then moves on to the next entry under the same
                            // first-table row; otherwise j advances once and the inner loop ends.
                            if (j1 < tempRow1.Count)
                            {
                                continue;
                            }
                            else
                            {
                                j++;
                                break;
                            }
                        }
                    }
                    // A new row is prepared for the next first-table row, but not after the last
                    // one, so the table does not end with an empty row.
                    if (i < tableData.Count - 1)
                    {
                        oTableRow = unitTable.AddRow();
                    }                    
                }

                return true;
            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ReportModule : CreateReportTable() ", e);
                return false;
            }
        }

    }
}
