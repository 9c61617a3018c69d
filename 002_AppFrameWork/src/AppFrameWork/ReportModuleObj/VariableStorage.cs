using System;
using System.IO;
using System.Collections.Generic;

using AppFrameWork.DebugConsole;

namespace AppFrameWork.ReportModuleObj
{
	/// <summary>
	/// Stores named parameters in key=value files and estimates values from calibration plots.
	/// </summary>
	/// 
	public class VariableStorage
	{
		/// <summary>
		/// A name containing ':' is taken as an absolute path and used unchanged; any other name is
		/// placed under the application data folder.
		/// </summary>
		public static string GetFileName(string strFileName)
		{
            if (strFileName.Contains(":")) return strFileName;
            return FWAppObj.GetAppAppDataPath() + @"\"+strFileName;
		}

        /// <summary>
        /// Returns the value of the first line whose trimmed key equals Param. A missing file, a
        /// matching line with no '=' or an unparsable number all surface as the same "not
        /// calibrated" exception.
        /// </summary>
        public static double GetParam(string VariableFileName, string Param)
		{

            try
            {
                string strFileName = GetFileName(VariableFileName);
                if (!File.Exists(strFileName)) {
                    throw new AppFrameworkException("Error in getting " + Param + ". Please make sure all parameters are calibrated");
                }

                StreamReader srReader = new StreamReader(strFileName);
                string fileContent = srReader.ReadToEnd();
                srReader.Close();

                // Splits on '\n' and strips '\r' per line, so files written with either line
                // ending are read alike.
                string[] readStr = fileContent.Split('\n');
                bool bFound = false;
                string Content = "";
                foreach (string strTemp in readStr)
                {
                    string sRes = strTemp.Replace("\r", "");
                    if (sRes == "")
                        continue;

                    string[] compstr = sRes.Split('=');
                    if (compstr[0].Trim() == Param) {
                        // Only the key is trimmed. The value goes straight to double.Parse, which
                        // uses the current culture, so the decimal separator in the file must
                        // match it.
                        return double.Parse(compstr[1]);
                    }
                    Content = Content + sRes + '\n';
                }
            }
            catch (System.Exception e)
            {
                throw new AppFrameworkException("Error in getting " + Param + ". Please make sure all parameters are calibrated");
            }
            // Reached when the file exists but no key matches, so callers get 9e36 rather than an
            // exception.
            return 9e36;
		}

		/// <summary>
		/// Rewrites the whole file, keeping line order, replacing the value of every line whose
		/// trimmed key matches and appending the pair if none did. Blank lines are dropped and
		/// every line is rewritten with "\r\n".
		/// </summary>
		public static void WriteToStream(string VariableFileName,string Param,string value)
		{
			string strFileName = GetFileName(VariableFileName);
			string dir = Path.GetDirectoryName(strFileName);
			if (!Directory.Exists(dir)) {
				Directory.CreateDirectory(dir);
			}
			//-- Check if File Exist, 
			if (!File.Exists(strFileName))
			{
				StreamWriter srWriter = new StreamWriter(strFileName);
				srWriter.WriteLine(Param + "=" + value);
				srWriter.Close();
				return;
			}

			StreamReader srReader = new StreamReader(strFileName);
			string fileContent = srReader.ReadToEnd();
			srReader.Close();

			string[] readStr = fileContent.Split('\n');
			bool bFound = false;
			string Content = "";
			foreach (string strTemp in readStr)
			{
				string sRes = strTemp.TrimEnd('\n', '\r');
				if (sRes == "")
					continue;
				if (sRes == "\n")
					continue;
				if (sRes == "\r")
					continue;

				string[] compstr = strTemp.TrimEnd('\n', '\r').Split('=');
				if (compstr[0].Trim() == Param)
				{
					bFound = true;
					// Keeps the key text as written, including any spaces around it, so only the
					// value changes.
					sRes = compstr[0] + "=" + value;
				}
				// Concatenation in a loop rebuilds the string each time; this is fine for small
				// parameter files.
				Content = Content + sRes +"\r\n";
			}
			StreamWriter fo = new StreamWriter(strFileName);
			fo.Write(Content);
			// WriteLine ends the appended pair with the platform newline, which is "\r\n" on
			// Windows and matches the other lines.
			if(!bFound)fo.WriteLine(Param + "=" + value);
			fo.Close();

		}

		//=========================================================================================
		/// <summary>
		///  deletes a parameter from a file
		/// </summary>
		//=========================================================================================
		public static void DeleteParam(string VariableFileName, string Param)
		{
			// Unlike WriteToStream, this does not create the directory, and a missing file is a
			// silent no-op.
			string strFileName = GetFileName(VariableFileName);
			//-- Check if File Exist, 
			if (!File.Exists(strFileName))
				return;

			StreamReader srReader = new StreamReader(strFileName);
			string fileContent = srReader.ReadToEnd();
			srReader.Close();

			string[] readStr = fileContent.Split('\n');
			bool bFound = false;
			string line = "";
			foreach (string strTemp in readStr)
			{
                string sRes = strTemp.TrimEnd('\n', '\r');
                if (sRes == "")
                    continue;
                if (sRes == "\n")
                    continue;
                if (sRes == "\r")
                    continue;

                // Every line with a matching key is removed, not just the first.
                string[] compstr = strTemp.TrimEnd('\n', '\r').Split('=');
				if (compstr[0].Trim() == Param) {
					bFound = true;
				} else
					line += sRes + "\r\n";
            }
            // The file is rewritten only if something was removed, so an absent key leaves it
            // untouched.
            if (!bFound) return;

            StreamWriter fo = new StreamWriter(strFileName);
			fo.Write(line);
			fo.Close();

		}

        /// <summary>
        /// Inverse lookup: fits Setting as a linear function of Result by least squares, then
        /// evaluates it at ExpectedValue. With plot points (1,10) and (2,20) as Setting,Result,
        /// ExpectedValue 15 gives slope 0.1, intercept 0 and estimate 1.5.
        /// </summary>
        public static double GetSetting(double ExpectedValue, string ParamName)
        {
            try
            {
                FWDebug.Print(ParamName + "\n");
                Dictionary<string, List<double>> LUT = GetLookUpTable(ParamName);
                FWDebug.Print("Done Compute Cal Table\n");

                //-- SettingList represent Y
                List<double> XSettingList = LUT["Setting"];
                //-- ResultList represent X values
                List<double> YResultList = LUT["Result"];

                //-- Compute summation
                double XSum = 0;
                double YSum = 0;
                double XYSum = 0;
                double XXSum = 0;
                int samples = YResultList.Count;
                double YSumXSum = 0;
                double sxy = 0;
                double xSumSum = 0;
                double syy = 0;
                double Slope = 0;
                double Intercept = 0;
                double estimatedVal = 0;
                //-- if there is no data, suspect there is something very wrong about the cal tables.
                if (YResultList.Count < 1)
                    throw new AppFrameworkException("Error in estimating value from Linear Curve");
                //-- one point fixes no line: the setting goes in proportion to it.
                if (YResultList.Count == 1)
                    return (ExpectedValue / YResultList[0]) * XSettingList[0];

                // Slope and intercept are recomputed on every pass, but only the last pass counts.
                // It uses the full sums with samples equal to the total count, so the result is
                // the least-squares fit over all points.
                for (int i = 0; i < YResultList.Count; i++)
                {
                    //-- sum up inidividual values
                    XSum += YResultList[i];
                    YSum += XSettingList[i];
                    XYSum += YResultList[i] * XSettingList[i];
                    XXSum += YResultList[i] * YResultList[i];

                    //-- build and solve slope and intercept equation
                    YSumXSum = YSum * XSum;
                    sxy = samples * XYSum - YSumXSum;
                    xSumSum = XSum * XSum;
                    syy = samples * XXSum - xSumSum;
                    // When all Result values are equal, syy is 0. The division then gives
                    // Infinity or NaN rather than throwing, and that non-finite value is returned.
                    Slope = sxy / syy;
                    Intercept = (YSum - Slope * XSum) / samples;

                    estimatedVal = Slope * ExpectedValue + Intercept;
                }

                return estimatedVal;//-- return estimated value.
            }
            catch (System.Exception ex)
            {
                // Any failure, including the empty-table check above, is rethrown as this generic
                // message.
                throw new AppFrameworkException("Error in getting " + ParamName + " from Line curve plot.");
            }

        }

        /// <summary>
        /// Forward lookup: fits Result as a linear function of Setting and evaluates it at Setting.
        /// Using the same points as GetSetting, a Setting of 1.5 gives 15.
        /// </summary>
        public static double GetExpectedValue(double Setting, string ParamName)
        {
            try
            {
                FWDebug.Print(ParamName + "\n");
                Dictionary<string, List<double>> LUT = GetLookUpTable(ParamName);
                FWDebug.Print("Done Compute Cal Table\n");

                //-- ResultList represent Y
                List<double> YResultList = LUT["Result"];
                //-- SettingList represent X values
                List<double> XSettingList = LUT["Setting"];

                //-- Compute summation
                double XSum = 0;
                double YSum = 0;
                double XYSum = 0;
                double XXSum = 0;
                int samples = XSettingList.Count;
                double YSumXSum = 0;
                double sxy = 0;
                double xSumSum = 0;
                double syy = 0;
                double Slope = 0;
                double Intercept = 0;
                double estimatedVal = 0;
                //-- if there is no data, suspect there is something very wrong about the cal tables.
                if (XSettingList.Count < 1)
                    throw new AppFrameworkException("Error in estimating value from Linear Curve");
                //-- one point fixes no line: the result goes in proportion to it.
                if (XSettingList.Count == 1)
                    return (Setting / XSettingList[0]) * YResultList[0];

                //-- loop through all the collected data points.
                for (int i = 0; i < XSettingList.Count; i++)
                {
                    //-- sum up inidividual values
                    XSum += XSettingList[i];
                    YSum += YResultList[i];
                    XYSum += XSettingList[i] * YResultList[i];
                    XXSum += XSettingList[i] * XSettingList[i];

                    //-- build and solve slope and intercept equation
                    YSumXSum = YSum * XSum;
                    sxy = samples * XYSum - YSumXSum;
                    xSumSum = XSum * XSum;
                    syy = samples * XXSum - xSumSum;
                    // Identical Settings make syy 0, so the result is non-finite instead of an
                    // exception.
                    Slope = sxy / syy;
                    Intercept = (YSum - Slope * XSum) / samples;

                    estimatedVal = Slope * Setting + Intercept;
                }

                return estimatedVal; //- return estimated value

            }
            catch (System.Exception ex)
            {
                throw new AppFrameworkException("Error in getting Expected value" + ParamName + " from Line curve plot.");
            }

        }

        /// <summary>
        /// Returns the trimmed value of the first "unit=" line, matched case-insensitively, or ""
        /// if the plot has none. A missing file is reported through the catch block's generic
        /// message.
        /// </summary>
        public static string GetParamUnit(string ParamName)
        {
            try
            {
                string DataPath = FWAppObj.GetAppAppDataPath() + @"\Report\Result\Plot";
                string strFileName = DataPath + @"\" + ParamName + ".plot";
                if (!File.Exists(strFileName))
                    throw new AppFrameworkException(ParamName + " plot file does not exist!");

                StreamReader tr = new StreamReader(strFileName);
                //-- open the file and read until beginning of end of file.
                while (tr.Peek() != -1)
                {
                    //-- read one line
                    string line = tr.ReadLine();
                    // Lines without '=' are skipped, so the data lines, which use ':' and ',', are
                    // never taken for the unit line.
                    string[] words = line.Split('=');
                    if (words.Length < 2) continue;
                    
                    //-- Found Unit
                    if (words[0].Trim().ToString().ToUpper() == ("UNIT")) {
                        tr.Close();
                        tr.Dispose();
                        FWDebug.Print("Unit = " + words[1].Trim() + "\n");
                        return words[1].Trim();
                    }
                }
                tr.Close();tr.Dispose();

            }
            catch (System.Exception ex)
            {
                throw new AppFrameworkException("Error in getting " + ParamName + " from Line curve plot.");
            }

            return "";

        }


        //======================================================================
        //-- Look up table and linear estimation library
        // LUT shoul have format [AnyString]:[SettingValue1], [AnyString]:[ExpectedValue1]
        //                       [AnyString]:[SettingValue2], [AnyString]:[ExpectedValue2]
        //                          ............. so forth ..............
        //
        // performed stage:
        // 1. open file and read line by line
        // 2. split values into first and second part
        // 3. split each part by ':' again
        // 4. take the second split of each part as the value
        // 5. add the value to a list
        // 6. do until you run out of lines
        //
        public static Dictionary<string, List<double>> GetLookUpTable(String ParamName)
        {
            //-- locate plot files, and check if they exist.
            string DataPath = FWAppObj.GetAppAppDataPath() + @"\Report\Result\Plot";
            string strFileName = DataPath + @"\" + ParamName + ".plot";
            if (!File.Exists(strFileName))
                throw new AppFrameworkException("Unable to predict cal setting." + ParamName + " plot file does not exist!");
            
            //-- create lists
            List<double> X = new List<double>();
            List<double> Y = new List<double>();
            // The reader is opened outside the try block, so an open failure escapes as the raw IO
            // exception, not an AppFrameworkException.
            StreamReader tr= tr = new StreamReader(strFileName);
      
            //-- open the file and read until beginning of end of file.
            try
            {
                while (tr.Peek() != -1)
                {
                    //-- read one line
                    string line = tr.ReadLine();
                    // Only lines containing a comma are treated as data. Any parts after the
                    // second comma are ignored.
                    string[] words = line.Split(',');
                    if (words.Length < 2) continue;
                    //-- split the line  Example X=CalibratedSetting, Y=Expected
                    string strx = words[0];
                    string stry = words[1];
                    //-- split the X and Y again based on ':'  X: SettingValue
                    string[] xstr = strx.Split(':');
                    string xname = xstr[0];
                    // A part without ':' makes xstr[1] throw, so the whole file is reported as
                    // containing errors.
                    string xval = xstr[1];
                    //-- split the X and Y again based on ':' Y:Expected
                    string[] ystr = stry.Split(':');
                    string yname = ystr[0];
                    string yval = ystr[1];

                    //-- Remove and ignore unit e.g Expected: 3,900 mch. only count 3,900.
                    yval = (yval.Split(' ')[0]);
                    xval = (xval.Split(' ')[0]);

                    //-- Add X and Y to a list
                    X.Add(Double.Parse(xval));
                    Y.Add(Double.Parse(yval));
                }

            }
            catch (System.Exception ex)
            {
                throw new AppFrameworkException("Unable to predict cal setting." + ParamName + " plot file contains errors!");

            }
            finally
            {
                if (tr != null) { tr.Close();tr.Dispose();}

            }
            //-- Received X and Y, Return as retvul
            Dictionary<string, List<double>> retvul = new Dictionary<string, List<double>>();
            // Both lists are filled together, so the same index in each refers to the same plot
            // line, as the fit methods expect.
            retvul.Add("Setting", X);
            retvul.Add("Result", Y);

            return retvul;
        }

        //====================================================================================

    }
}
