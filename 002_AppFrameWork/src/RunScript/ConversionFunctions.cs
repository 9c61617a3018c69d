using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using AppFrameWork;

namespace RunScript
{
	public class ConversionFunctions
	{
        /// <summary>
        /// Returns a boxed number of the requested type, or "" when nothing is converted.
        /// </summary>
        [RunScriptAttribute(true)]
		[MethodDescription(new string[3]{"ConvertToNumeric","Convert a string to a numerical value","strInput:string, UnitType:string"})]

		/// <summary>
		/// Convert a string to the specified numerical type (Int, Double, Float, Decimal)
		/// </summary>
		/// <param name="strInput">The string to convert</param>
		/// <param name="UnitType">What numerical type to convert to (Int,Double,Float(Single),Decimal)</param>
		/// <returns></returns>
		public static object ConvertToNumeric(string strInput,string UnitType)
		{

			// A null UnitType throws here, and nothing in this method catches it. A type other
			// than the four listed returns "".
			UnitType = UnitType.ToUpper();
			if (UnitType == "INT")
			{
				int temp = 0;
				// TryParse leaves 0 on failure, so a failed parse and a real zero both end in "".
				// For example, "42","int" gives 42, while "0" or "abc" give "".
				int.TryParse(strInput, out temp);

				if (temp != 0)
				{
					return temp;
				}
			}
			else if (UnitType == "DOUBLE")
			{
				double temp = 0;
				double.TryParse(strInput, out temp);

				if (temp != 0)
				{
					return temp;
				}
			}
			else if (UnitType == "FLOAT")
			{
				float temp = 0;
				float.TryParse(strInput, out temp);

				if (temp != 0)
				{
					return temp;
				}
			}
			else if (UnitType == "DECIMAL")
			{
				decimal temp = new decimal();
				decimal.TryParse(strInput, out temp);

				if (temp != 0)
				{
					return temp;
				}
			}

			return "";
		}
		[RunScriptAttribute(true)]
        [MethodDescription(new string[3] { "ExecuteBatchCommand", "Execute a batch file", "ApplicationPath:string, command:string" })]

		/// <summary>
		/// This method will execute the specified application including necessary files it may need
		/// </summary>		
		/// <param name="ApplicationPath">Full File Location of your application needed to be run</param> 
		/// <param name="command">The parameters or switches to run your application</param>
		/// <returns></returns>
		public static string ExecuteBatchCommand(string ApplicationPath, string command)
		{
			try
			{
				// Lets Define our variables
				System.Diagnostics.ProcessStartInfo pinfo;
				System.Diagnostics.Process Process;

				// ApplicationPath is the program to start and command is passed to it as its
				// arguments.
				pinfo = new System.Diagnostics.ProcessStartInfo(ApplicationPath, command);  //ApplicationPath = "cmd.exe"
				pinfo.CreateNoWindow = true;
				// Shell execute must be off for output redirection to work.
				pinfo.UseShellExecute = false;
				pinfo.RedirectStandardError = true;
				pinfo.RedirectStandardOutput = true;
				Process = System.Diagnostics.Process.Start(pinfo);
				
				// Both streams are read before WaitForExit so the child is not left blocked on a
				// full pipe.
				System.Threading.Tasks.Task<string> errorTask = Process.StandardError.ReadToEndAsync();
				string output = Process.StandardOutput.ReadToEnd();
				string error = errorTask.Result;
				Process.WaitForExit();
				int ExitCode = Process.ExitCode;

				Console.WriteLine("output>>" + (String.IsNullOrEmpty(output) ? "(none)" : output));
				Console.WriteLine("error>>" + (String.IsNullOrEmpty(error) ? "(none)" : error));
				Console.WriteLine("ExitCode: " + ExitCode.ToString(), "ExecuteCommand");
				Process.Close();
				// The exit code is returned as text. A process that fails to start returns "",
				// which keeps it apart from an exit code of "0".
				return ExitCode.ToString(); // for error checkking if ever
			}
			catch (Exception Ex)
			{
				Debug.WriteLine(Ex.StackTrace);
				return "";
			}
		}
		
		
	}
}
