/*
 * Builds PDF test reports from the framework's stored results through the ReportModule_PDF writer
 * held in objPdfWriter. A report is started by CreateNewReport or CreateNewStressReport, which
 * replace that writer and set margins, fonts and the page header. The Generate and Report methods
 * then append a summary table and per-test sections to the same writer. CompleteAndViewReport or
 * CompleteStressTestReport save it, stamping a DEMO watermark with PdfSharpCore when the active
 * module has a demo license. Results come from the static ResultReport.AllResults, a
 * caller-supplied list or a StressTestResult, while condition columns follow
 * FWAppObj.TestConditionContainer and image or table files named by result items are looked up on
 * disk.
 */
using AppFrameWork.DebugConsole;
using AppFrameWork.TestConditionsObj;
using MigraDocCore.DocumentObjectModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace AppFrameWork.ReportModuleObj
{
	/// <summary>
	/// Main Reporter class
	/// allow initialization of report , preparation of the datas , generate report
	/// </summary>
	public class FWReporter
	{
		/// <summary>
		/// The writer that every Create, Generate and Complete method works on. CreateNewReport and
		/// CreateNewStressReport replace it with a fresh instance, so anything appended earlier is
		/// dropped unless it was saved first.
		/// </summary>
		public ReportModule_PDF objPdfWriter = new ReportModule_PDF();
		/// <summary>
		/// Report title. When it is empty, the Create methods fill it from the application name.
		/// Because the value is kept, later reports from the same instance reuse it rather than
		/// rebuilding it.
		/// </summary>
		public string Title = "";
		public string ImagePath = "logoG.png";

		/// <summary>
		/// Font sizes handed to the writer by the Create methods. m_iFontSize_Text and
		/// m_iFontSize_SubTitle are also swapped around each image, so whatever AddSavedImages
		/// writes with the subtitle font uses the text size, and then the subtitle size is
		/// restored.
		/// </summary>
		public int m_iFontSize_Title = 8;
		public int m_iFontSize_SubTitle = 10;
		public int m_iFontSize_TableHead = 10;
		public int m_iFontSize_Text = 8;
		/// <summary>
		/// Top page margin in points when there are no header images. The Create methods add 80 to
		/// it when a left or right header image is found.
		/// </summary>
		public int m_iTopMargin = 60;

		/// <summary>
		/// Upper bound on the summed column widths in GetHeaders. A wider header set is scaled down
		/// by one common ratio to fit.
		/// </summary>
		int m_iMaxPageSize = 100;

		/// <summary>
		/// Paragraph format that InitializeStandardText resets to 10pt, not bold, not underlined
		/// and left aligned.
		/// </summary>
		ParagraphFormat DefaultParagraph = new ParagraphFormat();

		public FWReporter()
		{
			
		}

		/// <summary>
		/// Both Create methods call this first, so every new report starts from the same default
		/// format.
		/// </summary>
		public void InitializeStandardText()
		{
			DefaultParagraph.Font.Underline = 0;
			DefaultParagraph.Font.Bold = false;
			DefaultParagraph.Font.Size = 10;
			DefaultParagraph.Alignment = ParagraphAlignment.Left;
		}

		/// <summary>
		/// Builds the summary-table columns: five fixed columns, then one per configured test
		/// condition, each with a width. Widths start from the defaults 5, 30, 15, 10, 10, 12 and
		/// can be overridden by the semicolon-separated ReportConfig.ColumnSize. The fixed columns
		/// take entries 0 to 4. Condition columns take entries from 6 onward and reuse the last
		/// entry once the list runs out.
		/// </summary>
		public List<HeaderItem> GetHeaders()
		{
			List<HeaderItem> lHeader = new List<HeaderItem>();

			List<int> lColumnSize = new List<int>() { 5, 30, 15, 10, 10, 12 };
			if( FWAppObj.ReportConfig != null )
			{
				if( !string.IsNullOrEmpty( FWAppObj.ReportConfig.ColumnSize ) )
				{
					// For example, "8;25;x" sets entries 0 and 1 to 8 and 25 and leaves entry 2 at
					// 15, because the failed parse is swallowed. A trailing semicolon gives an
					// empty piece, which is treated the same way.
					string[] strColSizes = FWAppObj.ReportConfig.ColumnSize.Split( new char[] { ';' } );
					for( int i = 0 ; i < strColSizes.Length ; i++ )
					{
						// Positions already in the default list are overwritten only when they
						// parse. Positions beyond it are appended, with 12 used for text that does
						// not parse.
						if( lColumnSize.Count - 1 >= i )
						{
							try
							{
								lColumnSize[i] = int.Parse( strColSizes[i] );
							}
							catch( Exception )
							{
							}
						}
						else
						{
							try
							{
								lColumnSize.Add( int.Parse( strColSizes[i] ) );
							}
							catch( Exception )
							{
								lColumnSize.Add( 12 );
							}
						}
					}
				}
			}

			lHeader.Add( new HeaderItem( "No", lColumnSize[0] ) );
			lHeader.Add( new HeaderItem( "TestName", lColumnSize[1] ) );
			lHeader.Add( new HeaderItem( "Limits", lColumnSize[2] ) );
			lHeader.Add( new HeaderItem( "Value", lColumnSize[3] ) );
			lHeader.Add( new HeaderItem( "Results", lColumnSize[4] ) );

			// Condition widths are read from index 6. With the default six-entry list, every
			// condition falls back to the last entry, 12.
			int j = 6;
			foreach( TestCondition con in FWAppObj.TestConditionContainer.lTestConditon )
			{
				if( j < lColumnSize.Count )
				{
					lHeader.Add( new HeaderItem( con.Description, lColumnSize[j] ) );
				}
				else
				{
					lHeader.Add( new HeaderItem( con.Description, lColumnSize[lColumnSize.Count - 1] ) );

				}
				j++;
			}

			int iSizeOfALlColumn = 0;
			foreach( HeaderItem oITem in lHeader )
			{
				iSizeOfALlColumn += oITem.Size;
			}

			// When the total exceeds m_iMaxPageSize, every width is multiplied by the same ratio
			// and truncated. With the defaults and three conditions, the total is 70 + 36 = 106
			// and the ratio 100/106 is about 0.943. The widths become 4, 28, 14, 9, 9, 11, 11, 11,
			// which sum to 97 because truncation only rounds down.
			double dModifier = 1;
			if( iSizeOfALlColumn > m_iMaxPageSize )
			{
				dModifier = ( double )( m_iMaxPageSize ) / ( double )iSizeOfALlColumn;

				foreach( HeaderItem oIHeaderItem in lHeader )
				{
					// The cast truncates toward zero, so a width of 1 under any ratio below 1
					// becomes 0.
					oIHeaderItem.Size = ( int )( oIHeaderItem.Size * dModifier );
				}
			}
			return lHeader;
		}

		/// <summary>
		/// Formats a measured value with an SI prefix. The prefix is the first factor, from 1e9
		/// down to 1e-12, that the absolute value reaches; the value is divided by it and shown
		/// with four decimals. dPrecision is only checked for being negative, and a negative value
		/// prints the raw number in F4 followed by the unit.
		/// </summary>
		public string ReportValueString( double dValue, double dPrecision, string strUnit )
		{
			try
			{
				if( dPrecision < 0 )
					return dValue.ToString( "F4" ) + " " + strUnit;

				List<string> lUnitTypes = new List<string>() { "G", "M", "k", "", "m", "u", "n", "p" };
				List<double> lUnitFactors = new List<double>() { 1e+09, 1e+06, 1000, 1, 0.001, 1e-06, 1e-09, 1e-12 };
				int iFactorIndx = -1;
				// For 0.0025 with unit "A", the search stops at 0.001 and gives "2.5000 mA". For
				// 1500 with no unit, it gives "1.5000 k". A value of 0 reaches no factor and stays
				// unscaled.
				for( int i = 0 ; i < lUnitFactors.Count ; i++ )
				{
					if( Math.Abs( dValue ) >= lUnitFactors[i] )
					{
						iFactorIndx = i;
						break;
					}
				}

				// A unit of two or more characters that already starts with a prefix letter, such
				// as "mV", "kHz" or "MHz", cancels the scaling so no second prefix is added. The
				// check is a plain prefix match, so a unit like "min" cancels it too.
				for( int j = 0 ; j < lUnitFactors.Count ; j++ )
				{
					if( strUnit.StartsWith( lUnitTypes[j] ) && strUnit.Length >= 2 && lUnitTypes[j] != "" )
					{
						iFactorIndx = -1;
					}
				}

				if( strUnit == "" )
				{
					if( iFactorIndx == -1 )
						return dValue.ToString( "F4" );
					else
						return ( dValue / lUnitFactors[iFactorIndx] ).ToString( "F4" ) + " " + lUnitTypes[iFactorIndx];
				}
				else if( iFactorIndx == -1 )
				{
					// Unscaled values below 0.01 use exponent notation: 0.0025 with "mV" becomes
					// "2.50000E-003 mV". Larger values keep four fixed decimals.
					if( dValue < 0.01 )
						return dValue.ToString( "E5" ) + " " + strUnit;
					else
						return dValue.ToString( "F4" ) + " " + strUnit;

				}

				else
					return ( dValue / lUnitFactors[iFactorIndx] ).ToString( "F4" ) + " " + lUnitTypes[iFactorIndx] + strUnit;
			}
			catch( Exception )
			{
				// Any failure, such as a null strUnit reaching StartsWith, falls back to the
				// default double text without a unit.
				return dValue.ToString();
			}
		}

		/// <summary>
		/// Writes each general-information group as a subtitle followed by name and description
		/// pairs, skipping null groups and null items. Two blank lines close the block. A null
		/// anywhere from AllResults down to ListGeneralGroup makes it write nothing.
		/// </summary>
		public void GenerateGeneralItemsReport( ReportModule_PDF oPdfWriter )
		{
			if( ResultReport.AllResults == null )
				return;
			if( ResultReport.AllResults.GeneralItems == null )
				return;
			if( ResultReport.AllResults.GeneralItems.ListGeneralGroup == null )
				return;
			foreach( GeneralInfo oGeneralInfo in ResultReport.AllResults.GeneralItems.ListGeneralGroup )
			{
				if( oGeneralInfo == null )
					continue;

				oPdfWriter.AddEmptyLine();

				oPdfWriter.Add_SubTitle( oGeneralInfo.GroupName );

				foreach( GeneralItem oItem in oGeneralInfo.ListGeneralItem )
				{
					if( oItem == null )
						continue;
					oPdfWriter.Add_ParameterValuePair( oItem.Name, oItem.Description, false );
				}
			}
			oPdfWriter.AddEmptyLine();
			oPdfWriter.AddEmptyLine();
		}

		/// <summary>
		/// Works like GenerateGeneralItemsReport but hides entries that mention DUT or Test. A
		/// group whose name contains either text loses its subtitle but still lists its remaining
		/// items. An item whose name contains either text is left out. The matches are
		/// case-sensitive.
		/// </summary>
		public void GenerateGeneralItemsSimpleReport( ReportModule_PDF oPdfWriter )
		{
			if( ResultReport.AllResults == null )
				return;
			if( ResultReport.AllResults.GeneralItems == null )
				return;
			if( ResultReport.AllResults.GeneralItems.ListGeneralGroup == null )
				return;
			foreach( GeneralInfo oGeneralInfo in ResultReport.AllResults.GeneralItems.ListGeneralGroup )
			{
				if( oGeneralInfo == null )
					continue;

				oPdfWriter.AddEmptyLine();

				if( oGeneralInfo.GroupName.IndexOf( "DUT" ) == -1 && oGeneralInfo.GroupName.IndexOf( "Test" ) == -1 )
					oPdfWriter.Add_SubTitle( oGeneralInfo.GroupName );

				foreach( GeneralItem oItem in oGeneralInfo.ListGeneralItem )
				{
					if( oItem == null )
						continue;
					if( oItem.Name.IndexOf( "DUT" ) != -1 )
						continue;
					if( oItem.Name.IndexOf( "Test" ) != -1 )
						continue;
					oPdfWriter.Add_ParameterValuePair( oItem.Name, oItem.Description, false );
				}
			}
			oPdfWriter.AddEmptyLine();
			oPdfWriter.AddEmptyLine();
		}

		/// <summary>
		/// Maps a condition variable to its report label. It finds the condition that owns the
		/// variable, then the first variable with exactly that name, and returns its ReportField
		/// when that field is non-empty. Otherwise the input comes back unchanged. Any failure in
		/// the lookup surfaces as a plain Exception carrying only the original message; the callers
		/// in this class catch it and keep the unmapped text.
		/// </summary>
		public string GetConditionVarReportFieldString( string strTestVar )
		{
			string strRet = strTestVar;
			try
			{
				TestCondition con = FWAppObj.TestConditionContainer.GetConditionParentVar( strTestVar );
				for( int i = 0 ; i < con.lTestVars.Count ; i++ )
				{
					if( con.lTestVars[i].Variable == strTestVar )
					{
						if( con.lTestVars[i].ReportField != "" )
							strRet = con.lTestVars[i].ReportField;
						break;
					}
				}
			}
			catch( Exception e )
			{
				throw new Exception( e.Message );
			}

			return strRet;
		}

		/// <summary>
		/// Appends a numbered section for each tested result in
		/// ResultReport.AllResults.listResults. Each section has a title, then pass/fail and limits
		/// unless the result is info-only, then the main result, then the result items. Numbers
		/// follow the position in the list, so skipped untested entries still use up a number.
		/// </summary>
		public void ReportEachItem( ReportModule_PDF oPdfWriter )
		{
			int i = 0;
			List<ReportItemType> lReportItemType = new List<ReportItemType>() { ReportItemType.Value, ReportItemType.Text, ReportItemType.Image, ReportItemType.Table, ReportItemType.HyperLink };

			if( ResultReport.AllResults.listResults == null )
				return;
			foreach( ResultsContainer oItem in ResultReport.AllResults.listResults )
			{
				i++;
				String strTestName = oItem.TestName;
				if( oItem.IsConditional )
				{
					if( oItem.Condition != null )
					{
						// The "Any" placeholders are stripped before each remaining variable is
						// mapped: "Any,25C,Any" becomes "25C" after the three replacements. If a
						// mapping throws, the stripped but unmapped text is used.
						string strAppendedConditions = oItem.Condition.ToString().Replace( "Any,", "" ).Replace( ",Any", "" ).Replace( "Any", "" );
						try
						{
							string[] strConVars = strAppendedConditions.Split( ',' );
							string strNewAppended = "";
							for( int i1 = 0 ; i1 < strConVars.Length ; i1++ )
							{
								strNewAppended = strNewAppended + GetConditionVarReportFieldString( strConVars[i1] ) + ",";
							}
							strAppendedConditions = strNewAppended.Trim( ',' );
						}
						catch( Exception )
						{
						}
						strTestName = oItem.TestName + " [" + strAppendedConditions + "]";
					}
					else
					{
						// A conditional result without a Condition is demoted to unconditional.
						// The flag change stays on the shared result object, so
						// GenerateResultTable run afterwards treats it as unconditional and does
						// not read its missing condition.
						oItem.IsConditional = false;
					}
				}
				bool bImageAdded = false;
				// Untested results are skipped only after their name is built, so the demotion
				// above applies to them as well.
				if( oItem.Result == ResultValue.Untested )
					continue;

				oPdfWriter.AddEmptyLine();
				oPdfWriter.AddEmptyLine();

				oPdfWriter.Add_SubTitle( i.ToString() + ". " + strTestName, i.ToString() + ". " + strTestName );
				if( !oItem.IsInfoOnly )
				{
					oPdfWriter.Add_ParameterValuePair( "Pass/Fail Stats", oItem.Result.ToString(), false );
					// A true/false limit with ReportTrueFalse off hides both the limits line here
					// and the Result line below. All other limit types show both lines.
					if( oItem.Limits.LimitType == AppFrameWork.TestListObj.LimitType.TrueFalse && !oItem.Limits.ReportTrueFalse )
					{
					}
					else
					{
						oPdfWriter.Add_ParameterValuePair( "Test Limits", oItem.Limits.ToString(), false );
					}
				}
				if( oItem.Limits.LimitType == AppFrameWork.TestListObj.LimitType.TrueFalse && !oItem.Limits.ReportTrueFalse )
				{
				}
				else
				{
					// The unit comes from the limits only for non-true/false types. It is appended
					// directly after the value string, with no separator.
					string strUnit = "";
					try
					{
						if( oItem.Limits != null )
						{
							if( oItem.Limits.LimitType != AppFrameWork.TestListObj.LimitType.TrueFalse )
							{
								strUnit = oItem.Limits.Unit;
							}
						}
					}
					catch( Exception )
					{
					}
					oPdfWriter.Add_ParameterValuePair( "Result", oItem.ReportValueString() + strUnit, false );
				}
				// The items are read in two passes. The first pass writes only Text and Value
				// items and the second writes everything else, so readings always come before
				// images, hyperlinks and tables within a section.
				for( int j = 0 ; j < 2 ; j++ )
				{
					foreach( ResultItem oReportItem in oItem.listResultItem )
					{
						if( j == 0 && ( oReportItem.ItemType == ReportItemType.Text || oReportItem.ItemType == ReportItemType.Value ) )
						{
						}
						else if( !( j == 1 && ( oReportItem.ItemType != ReportItemType.Text && oReportItem.ItemType != ReportItemType.Value ) ) )
							continue;

						// Items marked not viewable are left out in both passes.
						if( !oReportItem.Viewable )
							continue;
						//Image
						if( oReportItem.ItemType == ReportItemType.Image )
						{
							string strImagePath = oReportItem.Value;
							if( oReportItem.Value == null )
								continue;
							// A path that exists is used as given. A missing bare file name is
							// looked for under the Image subfolder of the report path. A missing
							// path that contains a separator is kept as is and then reported as
							// not found.
							if( !File.Exists( oReportItem.Value ) )
							{

								if( oReportItem.Value.Contains( "\\" ) || oReportItem.Value.Contains( "/" ) )
								{
									strImagePath = oReportItem.Value;
								}
								else
								{
									strImagePath = FWAppObj.GetAppReportPath() + "\\Image\\" + oReportItem.Value;
								}
							}
							if( !File.Exists( strImagePath ) )
							{
								oPdfWriter.Add_SubTitle( "\t\tImage Not Found: " + strImagePath );
							}
							else
							{
								ReportImage imageReport = new ReportImage();
								imageReport.ImagePath = strImagePath;
								imageReport.ImageTitle = oReportItem.Description;
								// The subtitle font drops to the text size only for the image call
								// and is restored straight afterwards.
								oPdfWriter.SetSubTitleFontSize( m_iFontSize_Text );
								oPdfWriter.AddSavedImages( imageReport );
								oPdfWriter.SetSubTitleFontSize( m_iFontSize_SubTitle );
								bImageAdded = true;
							}
						}
						// Values
						else if( oReportItem.ItemType == ReportItemType.Value )
						{
							// A Precision that does not parse keeps the value 1, which
							// ReportValueString treats like any non-negative precision.
							double dPrecision = 1;
							try
							{
								dPrecision = double.Parse( oReportItem.Precision );
							}
							catch( Exception )
							{
							}
							try
							{
								// If the value is not numeric, the catch writes the raw text with
								// the unit appended and no space between them.
								oPdfWriter.Add_ParameterValuePair( oReportItem.Description, ReportValueString( double.Parse( oReportItem.Value ), dPrecision, oReportItem.Unit ), false );
							}
							catch( Exception )
							{
								oPdfWriter.Add_ParameterValuePair( oReportItem.Description, oReportItem.Value.ToString() + oReportItem.Unit, false );
							}
						}
						else if( oReportItem.ItemType == ReportItemType.Text )
						{
							oPdfWriter.Add_ParameterValuePair( oReportItem.Description, oReportItem.Value, false );
						}
						else if( oReportItem.ItemType == ReportItemType.HyperLink )
						{
							// Here hyperlink items are written with true as the third argument.
							// ReportSelectedItem and the stress report pass false for them.
							oPdfWriter.Add_ParameterValuePair( oReportItem.Description, oReportItem.Value, true );
						}
						//table
						else if( oReportItem.ItemType == ReportItemType.Table )
						{
							string strTablePath = oReportItem.Value;
							// The file is resolved the same way as images, with bare names looked
							// for under the Table subfolder of the report path.
							if( !File.Exists( oReportItem.Value ) )
							{
								if( oReportItem.Value.Contains( "\\" ) || oReportItem.Value.Contains( "/" ) )
								{
									strTablePath = oReportItem.Value;
								}
								else
								{
									strTablePath = FWAppObj.GetAppReportPath() + "\\Table\\" + oReportItem.Value;
								}
							}
							if( !File.Exists( strTablePath ) )
							{
								// A missing table shows up in the document as a "Table Not Found"
								// subtitle with the path that was tried, instead of failing the
								// report.
								oPdfWriter.Add_SubTitle( "\tTable Not Found: " + strTablePath );
							}
							else
							{
								ReportTable oTable = new ReportTable();
								TablePlot oPlotTable = new TablePlot();
								// The table file is read into a TablePlot, and a non-empty main
								// title becomes the table heading.
								oPlotTable.LoadFromStream( strTablePath );
								if( !string.IsNullOrEmpty( oPlotTable.TableMainTitle ) )
								{
									oTable.TableHeader = oPlotTable.TableMainTitle;
									oTable.TableHeadingRequired = true;
								}

								if( oPlotTable.lRowTitle != null )
								{
									if( oPlotTable.lRowTitle.Count != 0 )
									{
										// A non-empty row-title list adds an unlabeled first
										// column, 15 wide, to hold those titles.
										oTable.AddHeader( "", 15 );
									}
								}

								// Each data column gets 85 divided by one more than the column
								// count, truncated: 4 columns give 85/5 = 17 each.
								double dSizePerColumn = 85.0 / ( oPlotTable.lColumnTitle.Count + 1 );

								if( oPlotTable.lColumnTitle != null )
								{
									for( int j1 = 0 ; j1 < oPlotTable.lColumnTitle.Count ; j1++ )
									{
										oTable.AddHeader( oPlotTable.lColumnTitle[j1], ( int )dSizePerColumn );
									}
								}


								if( oPlotTable.lValues != null )
								{
									for( int j1 = 0 ; j1 < oPlotTable.lValues.Count ; j1++ )
									{
										List<string> buff = new List<string>();
										// Value row j1 takes lRowTitle[j1] as its first cell, so a
										// non-empty lRowTitle needs an entry for every value row.
										if( oPlotTable.lRowTitle.Count != 0 )
										{
											buff.Add( oPlotTable.lRowTitle[j1] );
										}
										if( oPlotTable.lValues[j1] != null )
										{
											for( int j2 = 0 ; j2 < oPlotTable.lValues[j1].Count ; j2++ )
											{
												buff.Add( oPlotTable.lValues[j1][j2] );
											}
										}
										oTable.AddTableRow( buff );
									}
								}
								// The table goes to the objPdfWriter field rather than the
								// oPdfWriter parameter. GenerateReport passes that same field, so
								// in that call both refer to one writer.
								objPdfWriter.AddTableAsData( oTable );
							}
						}
					}
				}
				// A section that contains at least one image ends with a page break, so the next
				// test starts on a fresh page.
				if( bImageAdded )
				{
					oPdfWriter.StartNewPage();
				}
			}
		}

		/// <summary>
		/// Uses the same section layout as ReportEachItem, but for a list the caller chooses.
		/// Numbering follows the position in that list, and hyperlinks are written with false as
		/// the third argument. A null list writes nothing.
		/// </summary>
		public void ReportSelectedItem( List<ResultsContainer> lReportToGenerate, ReportModule_PDF oPdfWriter )
		{
			int i = 0;
			List<ReportItemType> lReportItemType = new List<ReportItemType>() { ReportItemType.Value, ReportItemType.Text, ReportItemType.Image, ReportItemType.Table, ReportItemType.HyperLink };

			if( lReportToGenerate == null )
				return;
			foreach( ResultsContainer oItem in lReportToGenerate )
			{
				i++;
				String strTestName = oItem.TestName;
				if( oItem.IsConditional )
				{
					if( oItem.Condition != null )
					{
						string strAppendedConditions = oItem.Condition.ToString().Replace( "Any,", "" ).Replace( ",Any", "" ).Replace( "Any", "" );
						try
						{
							string[] strConVars = strAppendedConditions.Split( ',' );
							string strNewAppended = "";
							for( int i1 = 0 ; i1 < strConVars.Length ; i1++ )
							{
								strNewAppended = strNewAppended + GetConditionVarReportFieldString( strConVars[i1] ) + ",";
							}
							strAppendedConditions = strNewAppended.Trim( ',' );
						}
						catch( Exception )
						{
						}
						strTestName = oItem.TestName + " [" + strAppendedConditions + "]";
					}
					else
					{
						// This demotion also changes the caller's result object, exactly as in
						// ReportEachItem.
						oItem.IsConditional = false;
					}
				}
				bool bImageAdded = false;
				if( oItem.Result == ResultValue.Untested )
					continue;

				oPdfWriter.AddEmptyLine();
				oPdfWriter.AddEmptyLine();

				oPdfWriter.Add_SubTitle( i.ToString() + ". " + strTestName, i.ToString() + ". " + strTestName );
				if( !oItem.IsInfoOnly )
				{
					oPdfWriter.Add_ParameterValuePair( "Pass/Fail Stats", oItem.Result.ToString(), false );
					if( oItem.Limits.LimitType == AppFrameWork.TestListObj.LimitType.TrueFalse && !oItem.Limits.ReportTrueFalse )
					{
					}
					else
					{
						oPdfWriter.Add_ParameterValuePair( "Test Limits", oItem.Limits.ToString(), false );
					}
				}
				if( oItem.Limits.LimitType == AppFrameWork.TestListObj.LimitType.TrueFalse && !oItem.Limits.ReportTrueFalse )
				{
				}
				else
				{
					string strUnit = "";
					try
					{
						if( oItem.Limits != null )
						{
							if( oItem.Limits.LimitType != AppFrameWork.TestListObj.LimitType.TrueFalse )
							{
								strUnit = oItem.Limits.Unit;
							}
						}
					}
					catch( Exception )
					{
					}
					oPdfWriter.Add_ParameterValuePair( "Result", oItem.ReportValueString() + strUnit, false );
				}
				// Same two-pass order as ReportEachItem: Text and Value items first, then images,
				// hyperlinks and tables.
				for( int j = 0 ; j < 2 ; j++ )
				{
					foreach( ResultItem oReportItem in oItem.listResultItem )
					{
						if( j == 0 && ( oReportItem.ItemType == ReportItemType.Text || oReportItem.ItemType == ReportItemType.Value ) )
						{
						}
						else if( !( j == 1 && ( oReportItem.ItemType != ReportItemType.Text && oReportItem.ItemType != ReportItemType.Value ) ) )
							continue;

						if( !oReportItem.Viewable )
							continue;
						//Image
						if( oReportItem.ItemType == ReportItemType.Image )
						{
							string strImagePath = oReportItem.Value;
							if( oReportItem.Value == null )
								continue;
							if( !File.Exists( oReportItem.Value ) )
							{

								if( oReportItem.Value.Contains( "\\" ) || oReportItem.Value.Contains( "/" ) )
								{
									strImagePath = oReportItem.Value;
								}
								else
								{
									strImagePath = FWAppObj.GetAppReportPath() + "\\Image\\" + oReportItem.Value;
								}
							}
							if( !File.Exists( strImagePath ) )
							{
								oPdfWriter.Add_SubTitle( "\t\tImage Not Found: " + strImagePath );
							}
							else
							{
								ReportImage imageReport = new ReportImage();
								imageReport.ImagePath = strImagePath;
								imageReport.ImageTitle = oReportItem.Description;
								oPdfWriter.SetSubTitleFontSize( m_iFontSize_Text );
								oPdfWriter.AddSavedImages( imageReport );
								oPdfWriter.SetSubTitleFontSize( m_iFontSize_SubTitle );
								bImageAdded = true;
							}
						}
						// Values
						else if( oReportItem.ItemType == ReportItemType.Value )
						{
							double dPrecision = 1;
							try
							{
								dPrecision = double.Parse( oReportItem.Precision );
							}
							catch( Exception )
							{
							}
							try
							{
								oPdfWriter.Add_ParameterValuePair( oReportItem.Description, ReportValueString( double.Parse( oReportItem.Value ), dPrecision, oReportItem.Unit ), false );
							}
							catch( Exception )
							{
								oPdfWriter.Add_ParameterValuePair( oReportItem.Description, oReportItem.Value.ToString() + oReportItem.Unit, false );
							}
						}
						else if( oReportItem.ItemType == ReportItemType.Text )
						{
							oPdfWriter.Add_ParameterValuePair( oReportItem.Description, oReportItem.Value, false );
						}
						else if( oReportItem.ItemType == ReportItemType.HyperLink )
						{
							oPdfWriter.Add_ParameterValuePair( oReportItem.Description, oReportItem.Value, false );
						}
						//table
						else if( oReportItem.ItemType == ReportItemType.Table )
						{
							string strTablePath = oReportItem.Value;
							if( !File.Exists( oReportItem.Value ) )
							{
								if( oReportItem.Value.Contains( "\\" ) || oReportItem.Value.Contains( "/" ) )
								{
									strTablePath = oReportItem.Value;
								}
								else
								{
									strTablePath = FWAppObj.GetAppReportPath() + "\\Table\\" + oReportItem.Value;
								}
							}
							if( !File.Exists( strTablePath ) )
							{
								oPdfWriter.Add_SubTitle( "\tTable Not Found: " + strTablePath );
							}
							else
							{
								ReportTable oTable = new ReportTable();
								TablePlot oPlotTable = new TablePlot();
								oPlotTable.LoadFromStream( strTablePath );
								if( !string.IsNullOrEmpty( oPlotTable.TableMainTitle ) )
								{
									oTable.TableHeader = oPlotTable.TableMainTitle;
									oTable.TableHeadingRequired = true;
								}

								if( oPlotTable.lRowTitle != null )
								{
									if( oPlotTable.lRowTitle.Count != 0 )
									{
										oTable.AddHeader( "", 15 );
									}
								}

								double dSizePerColumn = 85.0 / ( oPlotTable.lColumnTitle.Count + 1 );

								if( oPlotTable.lColumnTitle != null )
								{
									for( int j1 = 0 ; j1 < oPlotTable.lColumnTitle.Count ; j1++ )
									{
										oTable.AddHeader( oPlotTable.lColumnTitle[j1], ( int )dSizePerColumn );
									}
								}


								if( oPlotTable.lValues != null )
								{
									for( int j1 = 0 ; j1 < oPlotTable.lValues.Count ; j1++ )
									{
										List<string> buff = new List<string>();
										if( oPlotTable.lRowTitle.Count != 0 )
										{
											buff.Add( oPlotTable.lRowTitle[j1] );
										}
										if( oPlotTable.lValues[j1] != null )
										{
											for( int j2 = 0 ; j2 < oPlotTable.lValues[j1].Count ; j2++ )
											{
												buff.Add( oPlotTable.lValues[j1][j2] );
											}
										}
										oTable.AddTableRow( buff );
									}
								}
								// GenerateSelectedTestReport also passes objPdfWriter, so these
								// tables land in the same document as the rest of the section.
								objPdfWriter.AddTableAsData( oTable );
							}
						}
					}
				}
				if( bImageAdded )
				{
					oPdfWriter.StartNewPage();
				}
			}
		}

		/// <summary>
		/// Writes one stress run: a heading that names the PVT condition, then a section for each
		/// tested result. Unlike ReportEachItem, condition names are not mapped to report fields
		/// and Pass/Fail Stats appears even for info-only results. The Result line gets no unit,
		/// and items are grouped by type in the order Value, Text, Image, Table, HyperLink.
		/// </summary>
		public void ReportEachStressTestResult( StressTestResult oStressResult, ReportModule_PDF oPdfWriter )
		{
			if( oStressResult == null )
				return;
			if( oStressResult.TestResult == null )
				return;

			int iCounter = 0;
			List<ReportItemType> lReportItemType = new List<ReportItemType>() { ReportItemType.Value, ReportItemType.Text, ReportItemType.Image, ReportItemType.Table, ReportItemType.HyperLink };


			if( oStressResult.TestResult == null )
				return;

			if( oStressResult.TestResult.listResults == null )
				return;
			try
			{
				oPdfWriter.AddEmptyLine();
				// With the default subtitle size of 10, the heading size is (int)(10 * 1.2) = 12.
				// The finally block restores the size even when formatting the condition throws;
				// in that case only the heading is lost.
				oPdfWriter.SetSubTitleFontSize( ( int )( m_iFontSize_SubTitle * 1.2 ) );
				oPdfWriter.Add_SubTitle( "Stress Condition (" + oStressResult.PVTCondition.ToDescriptiveString() + ")" );
			}
			catch( Exception )
			{
			}
			finally
			{
				oPdfWriter.SetSubTitleFontSize( m_iFontSize_SubTitle );
			}

			foreach( ResultsContainer oTestResult in oStressResult.TestResult.listResults )
			{
				// Untested results are skipped before the counter advances, so stress sections are
				// numbered without gaps.
				if( oTestResult.Result == ResultValue.Untested )
					continue;

				iCounter++;
				string strTestName = oTestResult.TestName;
				if( oTestResult.IsConditional )
				{
					// Only the Any placeholders are stripped here, and the variable names are
					// shown as stored.
					strTestName = oTestResult.TestName + " [" + oTestResult.Condition.ToString().Replace( "Any,", "" ).Replace( ",Any", "" ).Replace( "Any", "" ) + "]";
				}
				oPdfWriter.AddEmptyLine();
				oPdfWriter.AddEmptyLine();
				oPdfWriter.Add_SubTitle( iCounter.ToString() + ". " + strTestName );
				bool bImageAdded = false;
				if( oTestResult.Result != ResultValue.Untested )
				{
					oPdfWriter.Add_ParameterValuePair( "Pass/Fail Stats", oTestResult.Result.ToString(), false );
					if( !oTestResult.IsInfoOnly )
					{
						if( oTestResult.Limits.LimitType == AppFrameWork.TestListObj.LimitType.TrueFalse && !oTestResult.Limits.ReportTrueFalse )
						{
						}
						else
						{
							oPdfWriter.Add_ParameterValuePair( "Test Limits", oTestResult.Limits.ToString(), false );
						}
					}
					if( oTestResult.Limits.LimitType == AppFrameWork.TestListObj.LimitType.TrueFalse && !oTestResult.Limits.ReportTrueFalse )
					{
					}
					else
					{
						oPdfWriter.Add_ParameterValuePair( "Result", oTestResult.ReportValueString(), false );
					}
				}
				// The outer loop over item types orders the output by type, so all Value items
				// come first and all HyperLink items come last.
				foreach( ReportItemType eType in lReportItemType )
				{
					foreach( ResultItem oReportItem in oTestResult.listResultItem )
					{
						if( oReportItem.ItemType != eType )
							continue;
						if( !oReportItem.Viewable )
							continue;
						//Image
						if( oReportItem.ItemType == ReportItemType.Image )
						{
							string strImagePath = oReportItem.Value;
							// Same path resolution as in ReportEachItem: bare names are looked for
							// under the Image subfolder of the report path.
							if( !File.Exists( oReportItem.Value ) )
							{

								if( oReportItem.Value.Contains( "\\" ) || oReportItem.Value.Contains( "/" ) )
								{
									strImagePath = oReportItem.Value;
								}
								else
								{
									strImagePath = FWAppObj.GetAppReportPath() + "\\Image\\" + oReportItem.Value;
								}
							}
							if( !File.Exists( strImagePath ) )
							{
								oPdfWriter.Add_SubTitle( "\t\tImage Not Found: " + strImagePath );
							}
							else
							{
								ReportImage imageReport = new ReportImage();
								imageReport.ImagePath = strImagePath;
								imageReport.ImageTitle = oReportItem.Description;
								oPdfWriter.SetSubTitleFontSize( m_iFontSize_Text );
								oPdfWriter.AddSavedImages( imageReport );
								oPdfWriter.SetSubTitleFontSize( m_iFontSize_SubTitle );
								bImageAdded = true;
							}
						}
						// Values
						else if( oReportItem.ItemType == ReportItemType.Value )
						{
							double dPrecision = 1;
							try
							{
								dPrecision = double.Parse( oReportItem.Precision );
							}
							catch( Exception )
							{
							}
							// A non-numeric Value item is written as raw text with the unit
							// attached, as in ReportEachItem.
							try
							{
								oPdfWriter.Add_ParameterValuePair( oReportItem.Description, ReportValueString( double.Parse( oReportItem.Value ), dPrecision, oReportItem.Unit ), false );
							}
							catch( Exception )
							{
								oPdfWriter.Add_ParameterValuePair( oReportItem.Description, oReportItem.Value + oReportItem.Unit, false );
							}
						}
						else if( oReportItem.ItemType == ReportItemType.Text )
						{
							oPdfWriter.Add_ParameterValuePair( oReportItem.Description, oReportItem.Value, false );
						}
						else if( oReportItem.ItemType == ReportItemType.HyperLink )
						{
							oPdfWriter.Add_ParameterValuePair( oReportItem.Description, oReportItem.Value, false );
						}
						//table
						else if( oReportItem.ItemType == ReportItemType.Table )
						{
							string strTablePath = oReportItem.Value;
							if( !File.Exists( oReportItem.Value ) )
							{

								if( oReportItem.Value.Contains( "\\" ) || oReportItem.Value.Contains( "/" ) )
								{
									strTablePath = oReportItem.Value;
								}
								else
								{
									strTablePath = FWAppObj.GetAppReportPath() + "\\Table\\" + oReportItem.Value;
								}
							}
							if( !File.Exists( strTablePath ) )
							{
								oPdfWriter.Add_SubTitle( "\tTable Not Found: " + strTablePath );
							}
							else
							{
								ReportTable oTable = new ReportTable();
								TablePlot oPlotTable = new TablePlot();
								oPlotTable.LoadFromStream( strTablePath );
								if( !string.IsNullOrEmpty( oPlotTable.TableMainTitle ) )
								{
									oTable.TableHeader = oPlotTable.TableMainTitle;
									oTable.TableHeadingRequired = true;
								}

								if( oPlotTable.lRowTitle != null )
								{
									if( oPlotTable.lRowTitle.Count != 0 )
									{
										oTable.AddHeader( "", 20 );
									}
								}

								// Here the row-title column is 20 wide and the data columns share
								// 80 evenly: 4 columns give 20 each.
								double dSizePerColumn = 80.0 / ( oPlotTable.lColumnTitle.Count );

								if( oPlotTable.lColumnTitle != null )
								{
									for( int j1 = 0 ; j1 < oPlotTable.lColumnTitle.Count ; j1++ )
									{
										oTable.AddHeader( oPlotTable.lColumnTitle[j1], ( int )dSizePerColumn );
									}
								}


								if( oPlotTable.lValues != null )
								{
									for( int j1 = 0 ; j1 < oPlotTable.lValues.Count ; j1++ )
									{
										List<string> buff = new List<string>();
										if( oPlotTable.lRowTitle.Count != 0 )
										{
											buff.Add( oPlotTable.lRowTitle[j1] );
										}
										if( oPlotTable.lValues[j1] != null )
										{
											for( int j2 = 0 ; j2 < oPlotTable.lValues[j1].Count ; j2++ )
											{
												// Numbers whose default text is longer than 10
												// characters are cut to four decimals, and any
												// exponent is kept. With a period as the decimal
												// separator, "0.123456789012" becomes "0.1235" and
												// "1.23456789012345E-05" becomes "1.2346E-05". The
												// shortened text is written back into lValues. Cells
												// that do not parse are kept as they are.
												try
												{
													double dvalue = double.Parse( oPlotTable.lValues[j1][j2] );
													string sVal = dvalue.ToString();
													if( sVal.Length > 10 )
													{
														if( sVal.ToUpper().Contains( "E" ) )
														{
															string sTempFirst = sVal.Substring( 0, sVal.ToUpper().IndexOf( "E" ) );
															sTempFirst = double.Parse( sTempFirst ).ToString( "F4" );
															string sTempLast = sVal.Substring( sVal.ToUpper().IndexOf( "E" ) );
															oPlotTable.lValues[j1][j2] = sTempFirst + sTempLast;
														}
														else
														{
															oPlotTable.lValues[j1][j2] = dvalue.ToString( "F4" );
														}
													}
												}
												catch( Exception )
												{
												}
												buff.Add( oPlotTable.lValues[j1][j2] );
											}
										}
										oTable.AddTableRow( buff );
									}
								}
								// Stress tables are added with AddReportTableMain, whereas the
								// per-test tables in the other two methods use AddTableAsData.
								objPdfWriter.AddReportTableMain( oTable );
							}
						}
					}
				}
				if( bImageAdded )
				{
					oPdfWriter.StartNewPage();
				}
			}


		}

		/// <summary>
		/// Starts a general report. It replaces the writer, applies margins and font sizes, and
		/// builds the page header from the title, footer, optional left and right images and a
		/// timestamp. It then adds the logo. It must run before the Generate methods, which append
		/// to the writer it creates.
		/// </summary>
		public void CreateNewReport()
		{
			InitializeStandardText();
			objPdfWriter = new ReportModule_PDF();

			objPdfWriter.ReportSection.PageSetup.BottomMargin = new Unit( 60 );


			objPdfWriter.SetSubTitleUnderLine( false );
			objPdfWriter.ReportSection.PageSetup.TopMargin = new Unit( m_iTopMargin );

			objPdfWriter.SetTableHeaderFontSize( m_iFontSize_TableHead );
			objPdfWriter.SetTextFontSize( m_iFontSize_Text );

			objPdfWriter.SetTitleFontSize( m_iFontSize_Title );
			objPdfWriter.SetSubTitleFontSize( m_iFontSize_SubTitle );

			if( Title == "" )
			{
				Title = FWAppObj.GetAppName() + " Report";
			}

			HeaderInfo Header = new HeaderInfo( Title, true );
			// This long-form date is only provisional and is overwritten below by the fixed-format
			// stamp.
			Header.Date = DateTime.Now.ToLongDateString() + " : " + DateTime.Now.ToLongTimeString();
			bool bExtraHeader = false;

			if( FWAppObj.ReportConfig != null )
			{
				if( !string.IsNullOrEmpty( FWAppObj.ReportConfig.FootNote ) )
				{
					Header.FooterText = FWAppObj.ReportConfig.FootNote;
				}
				if( !string.IsNullOrEmpty( FWAppObj.ReportConfig.LeftImage ) )
				{
					string strImagePath = FWAppObj.ReportConfig.LeftImage;
					// A configured image path without a colon is taken as a file name under the
					// Image folder of the application config path. A path with a colon, such as a
					// drive-qualified path, is used as given. An image that does not exist is left
					// out of the header without any message.
					if( !FWAppObj.ReportConfig.LeftImage.Contains( ":" ) )
					{
						strImagePath = System.IO.Path.Combine( FWAppObj.GetAppConfigPath(), "Image" ) + "\\" + strImagePath;
					}
					if( System.IO.File.Exists( strImagePath ) )
					{
						Header.ImagePathLeft = strImagePath;
						Header.ImageRequired = true;
						bExtraHeader = true;
					}
				}

				if( !string.IsNullOrEmpty( FWAppObj.ReportConfig.RightImage ) )
				{
					string strImagePath = FWAppObj.ReportConfig.RightImage;
					if( !FWAppObj.ReportConfig.RightImage.Contains( ":" ) )
					{
						strImagePath = System.IO.Path.Combine( FWAppObj.GetAppConfigPath(), "Image" ) + "\\" + strImagePath;
					}
					if( System.IO.File.Exists( strImagePath ) )
					{
						Header.ImagePathRight = strImagePath;
						Header.ImageRequired = true;
						bExtraHeader = true;
					}
				}

				// Header images need more room, so the top margin grows by 80: with the default 60
				// it becomes 140 points.
				if( bExtraHeader )
				{
					objPdfWriter.ReportSection.PageSetup.TopMargin = new Unit( m_iTopMargin + 80 );
				}
			}
			DateTime dt = System.DateTime.Now;
			// The en-US culture keeps the separators in yyyy/MM/dd HH:mm:ss as / and : whatever
			// the machine's regional settings are. If formatting fails, the default DateTime text
			// is used instead.
			CultureInfo ci = new CultureInfo( "en-US" );
			String dts = "";
			try
			{
				dts = dt.ToString( "yyyy/MM/dd HH:mm:ss", ci );
			}
			catch( Exception )
			{
				dts = dt.ToString();
			}

			Header.Date = dts;
			objPdfWriter.AddHeaderInfo( Header );

			// The logo is added after the header information, using a fixed title text.
			ReportImage imageReport = new ReportImage();
			// Combined: Mono's BaseDirectory may lack the trailing separator .NET gives it.
			imageReport.ImagePath = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "Resources\\BRIVATRA_Logo.png" );
			imageReport.ImageTitle = "BRIVATRA";
			objPdfWriter.AddBrivatraLogo( imageReport );
		}

		/// <summary>
		/// Stress-report counterpart of CreateNewReport. It uses the same margins, fonts and header
		/// images, a title that includes the PVT condition, and no logo. If the stress result, its
		/// TestResult or its result list is missing, it returns before replacing objPdfWriter, so
		/// the previous writer stays in place.
		/// </summary>
		public void CreateNewStressReport( StressTestResult oStressResult )
		{

			InitializeStandardText();

			if( oStressResult == null )
				return;
			if( oStressResult.TestResult == null )
				return;
			if( oStressResult.TestResult.listResults == null )
				return;
			objPdfWriter = new ReportModule_PDF();

			objPdfWriter.ReportSection.PageSetup.BottomMargin = new Unit( 60 );


			objPdfWriter.SetSubTitleUnderLine( false );
			objPdfWriter.ReportSection.PageSetup.TopMargin = new Unit( m_iTopMargin );

			objPdfWriter.SetTableHeaderFontSize( m_iFontSize_TableHead );
			objPdfWriter.SetTextFontSize( m_iFontSize_Text );

			objPdfWriter.SetTitleFontSize( m_iFontSize_Title );
			objPdfWriter.SetSubTitleFontSize( m_iFontSize_SubTitle );

			if( Title == "" )
			{
				// The condition goes into Title only while Title is empty. Later stress reports
				// from the same instance keep the first condition's title unless Title is cleared.
				Title = FWAppObj.GetAppName() + " Stress Test Report(" + oStressResult.PVTCondition.ToDescriptiveString() + ")";
			}

			HeaderInfo Header = new HeaderInfo( Title, true );
			Header.Date = DateTime.Now.ToLongDateString() + " : " + DateTime.Now.ToLongTimeString();
			bool bExtraHeader = false;

			if( FWAppObj.ReportConfig != null )
			{
				if( !string.IsNullOrEmpty( FWAppObj.ReportConfig.FootNote ) )
				{
					Header.FooterText = FWAppObj.ReportConfig.FootNote;
				}
				if( !string.IsNullOrEmpty( FWAppObj.ReportConfig.LeftImage ) )
				{
					string strImagePath = FWAppObj.ReportConfig.LeftImage;
					if( !FWAppObj.ReportConfig.LeftImage.Contains( ":" ) )
					{
						strImagePath = System.IO.Path.Combine( FWAppObj.GetAppConfigPath(), "Image" ) + "\\" + strImagePath;
					}
					if( System.IO.File.Exists( strImagePath ) )
					{
						Header.ImagePathLeft = strImagePath;
						Header.ImageRequired = true;
						bExtraHeader = true;
					}
				}

				if( !string.IsNullOrEmpty( FWAppObj.ReportConfig.RightImage ) )
				{
					string strImagePath = FWAppObj.ReportConfig.RightImage;
					if( !FWAppObj.ReportConfig.RightImage.Contains( ":" ) )
					{
						strImagePath = System.IO.Path.Combine( FWAppObj.GetAppConfigPath(), "Image" ) + "\\" + strImagePath;
					}
					if( System.IO.File.Exists( strImagePath ) )
					{
						Header.ImagePathRight = strImagePath;
						Header.ImageRequired = true;
						bExtraHeader = true;
					}
				}

				if( bExtraHeader )
				{
					objPdfWriter.ReportSection.PageSetup.TopMargin = new Unit( m_iTopMargin + 80 );
				}
			}
			DateTime dt = System.DateTime.Now;
			CultureInfo ci = new CultureInfo( "en-US" );
			// Unlike CreateNewReport, a failure while formatting the date is not caught here.
			String dts = dt.ToString( "yyyy/MM/dd HH:mm:ss", ci );

			Header.Date = dts;
			objPdfWriter.AddHeaderInfo( Header );
		}

		public ReportModule_PDF GetPdfWriter()
		{
			return objPdfWriter;
		}

		/// <summary>
		/// Appends the summary: a centred, bold 12pt title, then a table with one row per tested
		/// result in ResultReport.AllResults.listResults, using the columns from GetHeaders. Rows
		/// are numbered one after another over tested results only.
		/// </summary>
		public void GenerateResultTable()
		{
			ParagraphFormat TitleParaFormat = new ParagraphFormat();
			TitleParaFormat.Font.Underline = 0;
			TitleParaFormat.Font.Bold = true;
			TitleParaFormat.Font.Size = 12;
			TitleParaFormat.Alignment = ParagraphAlignment.Center;

			objPdfWriter.AddEmptyLine();
			objPdfWriter.AddEmptyLine();

			objPdfWriter.Add_SubTitle( Title, TitleParaFormat );

			objPdfWriter.AddEmptyLine();
			objPdfWriter.AddEmptyLine();
			ReportTable oTable = new ReportTable();
			foreach( HeaderItem item in GetHeaders() )
			{
				// Each width from GetHeaders is widened by 1 here, so the scaled total of 97
				// across eight columns becomes 105.
				oTable.AddHeader( item.Header, item.Size + 1 );
			}

			int iCounter = 1;
			//Tests
			if( ResultReport.AllResults.listResults != null )
			{
				foreach( ResultsContainer oItem in ResultReport.AllResults.listResults )
				{

					if( oItem.Result == ResultValue.Untested )
						continue;
					List<String> oBuff = new List<string>();
					oBuff.Add( iCounter.ToString() );
					oBuff.Add( oItem.TestName );
					if( oItem.IsInfoOnly )
					{
						oBuff.Add( "N/A" );
					}
					else
					{
						// A hidden true/false limit shows its LimitDescription instead of the
						// formatted limits.
						if( oItem.Limits.LimitType == AppFrameWork.TestListObj.LimitType.TrueFalse && !oItem.Limits.ReportTrueFalse )
						{
							oBuff.Add( oItem.Limits.LimitDescription );
						}
						else
						{
							oBuff.Add( oItem.Limits.ToString() );
						}
					}
					// A space goes before the unit only when the value text ends in a digit or a
					// period: "3.3" with "V" gives "3.3 V", while a value ending in a letter is
					// joined straight to the unit. Trim removes the trailing space when the unit
					// is empty.
					System.Text.RegularExpressions.Regex NumbersCheck = new System.Text.RegularExpressions.Regex( "[.0-9]+" );
					oBuff.Add( ( oItem.ReportValueString() + ( NumbersCheck.IsMatch( oItem.ReportValueString()[oItem.ReportValueString().Length - 1].ToString() ) ? " " : "" ) + oItem.Limits.Unit ).Trim() );
					oBuff.Add( oItem.Result.ToString() );
					// Each configured condition gets one cell. An Any variable shows its
					// ReportField or N/A; any other variable shows its ReportField or its
					// Description. If none of the result's variables belongs to that condition, no
					// cell is added and the row is shorter. Unconditional results get an empty
					// cell for every condition.
					foreach( TestCondition con in FWAppObj.TestConditionContainer.lTestConditon )
					{
						if( oItem.IsConditional )
						{
							foreach( TestVar var in oItem.Condition.lTestVars )
							{
								if( var.ParentVar == con.ConditionTag )
								{
									if( var.Variable == "Any" )
									{
										if( !string.IsNullOrEmpty( var.ReportField ) )
										{
											oBuff.Add( var.ReportField );
										}
										else
										{
											oBuff.Add( "N/A" );
										}
									}
									else
									{
										if( var.ReportField != "" )
											oBuff.Add( var.ReportField );
										else
											oBuff.Add( var.Description );
									}
									break;
								}
							}
						}
						else
						{
							oBuff.Add( "" );
						}
					}
					iCounter++;
					string strCondition = "";
					// The raw condition text goes with the row. A null Condition throws inside the
					// try and leaves the text empty.
					try
					{
						strCondition = oItem.Condition.ToString();
					}
					catch( Exception )
					{
					}
					oTable.AddTableRow( oBuff, strCondition );
				}
			}
			objPdfWriter.AddReportTableMain( oTable );
		}
		/// <summary>
		/// Parses a date string leniently. It tries the zh-CN, zh-TW, ja-JP and zh-HK cultures in
		/// that order and returns the first success, parsing that success a second time with the
		/// same culture. Failing those, it maps localized day-period words to AM or PM, removes two
		/// other characters, and matches the result against the listed exact formats in the
		/// invariant culture.
		/// </summary>
		private bool TryParseWithCulture( string input, out DateTime result )
		{
			try
			{
				result = new DateTime();

				// Try various common and regional cultures
				if( DateTime.TryParse( input, new CultureInfo( "zh-CN" ), DateTimeStyles.None, out result ) )
					return DateTime.TryParse( input, new CultureInfo( "zh-CN" ), DateTimeStyles.None, out result ); // Chinese (Simplified)
				if( DateTime.TryParse( input, new CultureInfo( "zh-TW" ), DateTimeStyles.None, out result ) )
					return DateTime.TryParse( input, new CultureInfo( "zh-TW" ), DateTimeStyles.None, out result ); // Chinese (Traditional)
				if( DateTime.TryParse( input, new CultureInfo( "ja-JP" ), DateTimeStyles.None, out result ) )
					return DateTime.TryParse( input, new CultureInfo( "ja-JP" ), DateTimeStyles.None, out result ); // Japanese
				if( DateTime.TryParse( input, new CultureInfo( "zh-HK" ), DateTimeStyles.None, out result ) )
					return DateTime.TryParse( input, new CultureInfo( "zh-HK" ), DateTimeStyles.None, out result ); // Hong Kong Chinese

				// Try date formats with special characters manually
				string[] dateFormats = new string[]
				{
				"dd/MM/yyyy hh:mm:ss.fff tt",
				"dd/MM/yyyy HH:mm:ss.fff tt",
				"MM/dd/yyyy hh:mm:ss.fff tt",
				"MM/dd/yyyy HH:mm:ss.fff tt",
				"dd/MM/yyyy hh:mm:ss",
				"dd/MM/yyyy HH:mm:ss",
				"MM/dd/yyyy hh:mm:ss",
				"MM/dd/yyyy HH:mm:ss",
				"dd/MM/yyyy hh:mm:ss tt",
				"dd/MM/yyyy HH:mm:ss tt",
				"MM/dd/yyyy hh:mm:ss tt",
				"MM/dd/yyyy HH:mm:ss tt",
				"dd-MM-yyyy hh:mm:ss.fff tt",
				"dd MMMM yyyy h:mm:ss tt",
				"dd MMMM yyyy hh:mm:ss tt",
				"dd MMMM yyyy H:mm:ss tt",
				"dd MMMM yyyy HH:mm:ss tt",
				"dd/MMMM/yyyy h:mm:ss tt",
				"dd/MMMM/yyyy hh:mm:ss tt",
				"dd/MMMM/yyyy H:mm:ss tt",
				"dd/MMMM/yyyy HH:mm:ss tt",
				"dd M月 yyyy HH:mm:ss tt",
				"dd M月 yyyy H:mm:ss tt",
				"dd M月 yyyy hh:mm:ss tt",
				"dd M月 yyyy h:mm:ss tt",
				"yyyy M月 dd HH:mm:ss tt",
				"yyyy M月 dd yyyy H:mm:ss tt",
				"yyyy M月 dd hh:mm:ss tt",
				"yyyy M月 dd h:mm:ss tt"
				};
				// The replacements run in this order before the exact match, so the tt specifier
				// in the invariant culture then finds AM or PM.
				input = input.Replace( "午前", "AM" ).Replace( "午後", "PM" )
					  .Replace( "上午", "AM" ).Replace( "下午", "PM" )
					  .Replace( "晚上", "PM" ).Replace( "中午", "PM" )
					  .Replace( "年", "" ).Replace( "日", "" );


				// This result ends the method. The invariant-culture TryParse below runs only when
				// something in the try throws, for example a null input reaching Replace.
				return DateTime.TryParseExact( input, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result );

			}
			catch( Exception )
			{
			}
			return DateTime.TryParse( input, CultureInfo.InvariantCulture, DateTimeStyles.None, out result ); // Default
		}
		/// <summary>
		/// Builds the summary table for one stress run, like GenerateResultTable but with these
		/// differences: limits always use Limits.ToString, and an unmapped non-Any variable falls
		/// back to its Variable name. Unconditional results add no condition cells, and the table
		/// goes through AddReportTable. A null stress result or TestResult returns after the title
		/// has already been written, with no table added.
		/// </summary>
		public void GenerateStressTestResultTable( StressTestResult oStressResult )
		{
			ParagraphFormat TitleParaFormat = new ParagraphFormat();
			TitleParaFormat.Font.Underline = 0;
			TitleParaFormat.Font.Bold = true;
			TitleParaFormat.Font.Size = 12;
			TitleParaFormat.Alignment = ParagraphAlignment.Center;

			objPdfWriter.AddEmptyLine();
			objPdfWriter.AddEmptyLine();

			objPdfWriter.Add_SubTitle( Title, TitleParaFormat );

			objPdfWriter.AddEmptyLine();
			objPdfWriter.AddEmptyLine();
			ReportTable oTable = new ReportTable();
			foreach( HeaderItem item in GetHeaders() )
			{
				oTable.AddHeader( item.Header, item.Size + 1 );
			}

			int iCounter = 1;
			//Tests
			if( oStressResult == null )
				return;
			if( oStressResult.TestResult == null )
				return;
			if( oStressResult.TestResult.listResults != null )
			{
				foreach( ResultsContainer oItem in oStressResult.TestResult.listResults )
				{
					if( oItem.Result == ResultValue.Untested )
						continue;
					List<String> oBuff = new List<string>();
					oBuff.Add( iCounter.ToString() );
					oBuff.Add( oItem.TestName );
					if( oItem.IsInfoOnly )
					{
						oBuff.Add( "N/A" );
					}
					else
					{
						oBuff.Add( oItem.Limits.ToString() );
					}
					System.Text.RegularExpressions.Regex NumbersCheck = new System.Text.RegularExpressions.Regex( "[.0-9]+" );
					oBuff.Add( ( oItem.ReportValueString() + ( NumbersCheck.IsMatch( oItem.ReportValueString()[oItem.ReportValueString().Length - 1].ToString() ) ? " " : "" ) + " " + oItem.Limits.Unit ).Trim() );
					oBuff.Add( oItem.Result.ToString() );
					foreach( TestCondition con in FWAppObj.TestConditionContainer.lTestConditon )
					{
						if( oItem.IsConditional )
						{
							foreach( TestVar var in oItem.Condition.lTestVars )
							{
								if( var.ParentVar == con.ConditionTag )
								{
									if( var.Variable == "Any" )
									{
										if( !string.IsNullOrEmpty( var.ReportField ) )
										{
											oBuff.Add( var.ReportField );
										}
										else
										{
											oBuff.Add( "N/A" );
										}
									}
									else
									{
										if( var.ReportField != "" )
											oBuff.Add( var.ReportField );
										else
											oBuff.Add( var.Variable );
									}
									break;
								}
							}
						}
					}
					iCounter++;
					string strCondition = "";
					try
					{
						strCondition = oItem.Condition.ToString();
					}
					catch( Exception )
					{
					}
					oTable.AddTableRow( oBuff, strCondition );
				}
			}
			objPdfWriter.AddReportTable( oTable );
		}

		/// <summary>
		/// Starts a new page and appends the per-test sections for all stored results. Any
		/// exception is logged to the debug console and replaced by an AppFrameworkException with a
		/// fixed message, so callers see that message rather than the original one.
		/// </summary>
		public void GenerateReport()
		{
			try
			{

				objPdfWriter.StartNewPage();

				ReportEachItem( objPdfWriter );
			}
			catch( Exception e )
			{
				FWDebug.PrintLine( "Error in generating report.\n" + e.Message );
				throw new AppFrameworkException( "Error in generating report. Please close previous report file and try again" );
			}
		}

		/// <summary>
		/// Selected-results counterpart of GenerateReport, with the same page break and the same
		/// exception handling.
		/// </summary>
		public void GenerateSelectedTestReport( List<ResultsContainer> lReportToGenerate )
		{
			try
			{

				objPdfWriter.StartNewPage();

				ReportSelectedItem( lReportToGenerate, objPdfWriter );
			}
			catch( Exception e )
			{
				FWDebug.PrintLine( "Error in generating report.\n" + e.Message );
				throw new AppFrameworkException( "Error in generating report. Please close previous report file and try again" );
			}
		}

		/// <summary>
		/// Starts a new page and appends one stress run. Unlike GenerateReport, it lets exceptions
		/// reach the caller unchanged.
		/// </summary>
		public void GenerateStressTestReport( StressTestResult oStressTest )
		{
			objPdfWriter.StartNewPage();
			ReportEachStressTestResult( oStressTest, objPdfWriter );
		}

		/// <summary>
		/// Saves the stress report as &lt;condition&gt;_report.pdf in the report folder, with each
		/// comma in the condition text replaced by a double underscore: "25C,3.3V" gives
		/// "25C__3.3V_report.pdf". Any failure is shown in a message box and is not rethrown.
		/// </summary>
		public void CompleteStressTestReport( StressTestResult oStressTest )
		{
			if( oStressTest == null )
				return;
			if( oStressTest.TestResult == null )
				return;
			if( oStressTest.PVTCondition == null )
				return;
			string strPath = FWAppObj.GetAppReportPath() + "\\" + oStressTest.PVTCondition.ToString().Replace( ",", "__" ) + "_report.tmp";
			string pdfPath = FWAppObj.GetAppReportPath() + "\\" + oStressTest.PVTCondition.ToString().Replace( ",", "__" ) + "_report.pdf";

			try
			{
				// The demo path applies when either the framework license for the module's license
				// name or the module's own license is DEMO. It saves to the .tmp file first and
				// then writes the watermarked copy to the PDF path.
				if( ( ( BaseBRIVATRAModule )FWAppObj.FWHost.ModuleManager.ActiveModule ).GetFrameworkLicenses( FWAppObj.FWHost.ModuleManager.ActiveModule.AppLicenseName ) == LicenseType.DEMO ||
					FWAppObj.FWHost.ModuleManager.ActiveModule.License == LicenseType.DEMO )
				{
					objPdfWriter.SaveReportToFile( strPath );
					AddRotatedWatermarkWithPdfSharp( strPath, pdfPath, "DEMO" );
				}
				else
				{
					objPdfWriter.SaveReportToFile( pdfPath );
				}
				// The temporary file exists only on the demo path. Deleting it after the
				// watermarked copy is written leaves just the PDF.
				if( File.Exists( strPath ) )
				{
					File.Delete( strPath );
				}
			}
			catch( Exception )
			{
				DialogResult oResult = MessageBox.Show( "Error in generating report. Please close the previously generated report and retry.", "Error Opening Report", MessageBoxButtons.OK );
			}
		}

		/// <summary>
		/// Opens the stress PDF, named by the same rule as in CompleteStressTestReport, and does
		/// nothing if that file is absent. A failure in Process.Start is shown in a message box.
		/// </summary>
		public void ViewStressTestReport( StressTestResult oStressTest )
		{
			if( oStressTest == null )
				return;
			if( oStressTest.TestResult == null )
				return;
			if( oStressTest.PVTCondition == null )
				return;
			string pdfPath = FWAppObj.GetAppReportPath() + "\\" + oStressTest.PVTCondition.ToString().Replace( ",", "__" ) + "_report.pdf";
			try
			{
				if( File.Exists( pdfPath ) )
				{
					System.Diagnostics.Process.Start( pdfPath );
				}
			}
			catch( Exception )
			{
				DialogResult oResult = MessageBox.Show( "Error in generating report. Please close the previously generated report and retry.", "Error Opening Report", MessageBoxButtons.OK );
			}
		}
		/// <summary>
		/// Saves the general report as report.pdf in the report folder, using the same demo
		/// watermark path as CompleteStressTestReport, then passes it to Process.Start to open it.
		/// Errors end in a message box instead of an exception.
		/// </summary>
		public void CompleteAndViewReport()
		{
			// The file names are fixed, so each call overwrites the previous report.pdf.
			string strPath = FWAppObj.GetAppReportPath() + "\\report.tmp";
			string pdfPath = FWAppObj.GetAppReportPath() + "\\report.pdf";

			try
			{
				// The report folder, as the result writers create it: absent until results are saved.
				Directory.CreateDirectory( FWAppObj.GetAppReportPath() );
				if( ( ( BaseBRIVATRAModule )FWAppObj.FWHost.ModuleManager.ActiveModule ).GetFrameworkLicenses( FWAppObj.FWHost.ModuleManager.ActiveModule.AppLicenseName ) == LicenseType.DEMO ||
					FWAppObj.FWHost.ModuleManager.ActiveModule.License == LicenseType.DEMO )
				{
					objPdfWriter.SaveReportToFile( strPath );
					AddRotatedWatermarkWithPdfSharp( strPath, pdfPath, "DEMO" );
				}
				else
				{
					objPdfWriter.SaveReportToFile( pdfPath );
				}
				if( File.Exists( strPath ) )
				{
					File.Delete( strPath );
				}
				if( File.Exists( pdfPath ) )
				{
					System.Diagnostics.Process.Start( pdfPath );
				}

			}
			catch( Exception )
			{
				DialogResult dr = MessageBox.Show( "Error in generating report. Please close the previously generated report and retry.", "Error Opening Report", MessageBoxButtons.OK );

			}
		}

		// Add a simple watermark to each page using PDFsharp
		static void AddRotatedWatermarkWithPdfSharp( string inputFile, string outputFile, string watermarkText )
		{
			// Opens the saved PDF for modification, draws the text over every page and saves the
			// result to outputFile. The input file is left for the caller to delete.
			using( PdfSharpCore.Pdf.PdfDocument document = PdfSharpCore.Pdf.IO.PdfReader.Open( inputFile, PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.Modify ) )
			{
				foreach( PdfSharpCore.Pdf.PdfPage page in document.Pages )
				{
					// Create a graphics object for the page
					PdfSharpCore.Drawing.XGraphics gfx = PdfSharpCore.Drawing.XGraphics.FromPdfPage( page, PdfSharpCore.Drawing.XGraphicsPdfPageOptions.Append );

					// Set font and brush for the watermark
					var font = new PdfSharpCore.Drawing.XFont( "Arial", 120, PdfSharpCore.Drawing.XFontStyle.Bold );
					// An alpha of 50 out of 255 keeps the grey text faint, so the page content
					// beneath it stays readable.
					PdfSharpCore.Drawing.XBrush brush = new PdfSharpCore.Drawing.XSolidBrush( PdfSharpCore.Drawing.XColor.FromArgb( 50, 160, 160, 160 ) ); // Semi-transparent gray

					// Calculate the center of the page
					double x = page.Width / 2;
					// The origin moves to the page centre before the rotation, so the text, drawn
					// centred at (0, 0), sits in the middle of the page at a 45-degree tilt.
					double y = page.Height / 2;

					// Translate the origin to the center of the page
					gfx.TranslateTransform( x, y );

					// Rotate the text by 45 degrees
					gfx.RotateTransform( -45 );

					// Draw the watermark text at the center
					gfx.DrawString( watermarkText, font, brush, new PdfSharpCore.Drawing.XPoint( 0, 0 ), PdfSharpCore.Drawing.XStringFormats.Center );
				}

				// Save the edited document
				document.Save( outputFile );
			}
		}
	}
}
