using System;
using System.IO;
using System.Windows.Forms;
using AppFrameWork;

namespace RunScript
{
	/// <summary>
	/// Every function here returns "" on success and the exception message on failure, so callers
	/// treat a non-empty result as an error. FileExist and FileRead follow different rules.
	/// </summary>
	public class FileIOFunctions
	{
        [RunScriptAttribute(true)]
		[MethodDescription(new string[3]{"DirectoryCreate","Creates a new directory","Directory:string"})]

		/// <summary>
		/// Create new directory
		/// </summary>
		/// <param name="Directory">Directory name to create</param>
		/// <returns></returns>
		public static string DirectoryCreate(string Directory)
		{
			try
			{
				// Creates any missing parent folders, and does nothing if the folder already
				// exists.
				System.IO.Directory.CreateDirectory(Directory);
			}
			catch (Exception Ex)
			{
				return Ex.Message.ToString();
			}

			return "";
		}

        [RunScriptAttribute(true)]
		[MethodDescription(new string[3]{"DirectoryDelete","Deletes the directory","Directory:string"})]

		/// <summary>
		/// Deletes a directory
		/// </summary>
		/// <param name="Directory">Name of Directory to delete</param>
		/// <returns></returns>
		public static string DirectoryDelete(string Directory)
		{
			try
			{
				// Not recursive: a folder that is not empty fails, and its message is returned.
				System.IO.Directory.Delete(Directory);
			}
			catch (Exception Ex)
			{
				return Ex.Message.ToString();
			}

			return "";
		}

        [RunScriptAttribute(true)]
		[MethodDescription(new string[3]{"FileDelete","Deletes the file","Filename:string"})]

		/// <summary>
		/// Deletes the specified file
		/// </summary>
		/// <param name="FileName">File to delete</param>
		/// <returns></returns>
		public static string FileDelete(string FileName)
		{
			try
			{
				// Deleting a file that does not exist throws nothing, so "" is returned.
				File.Delete(FileName);
			}
			catch (Exception Ex)
			{
				return Ex.Message.ToString();
			}

			return "";
		}

        [RunScriptAttribute(true)]
		[MethodDescription(new string[3]{"FileCopy","Copies the file to the specified location. Overwriting the existing file is an option","FileFrom:string, FileTo:string, Overwrite:string"})]
		/// <summary>
		/// Copies a file to a destination path, overwrite if the file exist
		/// </summary>
		/// <param name="FileFrom">File to copy</param>
		/// <param name="FileTo">Destination of File</param>
		/// <param name="Overwrite">True or False, will overwrite file</param>
		/// <returns></returns>
		public static string FileCopy(string FileFrom, string FileTo, string Overwrite)
		{
			try
			{
				bool Overwriting = true;
				// TryParse sets the out value to false when parsing fails, which overrides the
				// initial true. Only "true" (any case) overwrites, so "yes" or "" means no
				// overwrite.
				bool.TryParse(Overwrite, out Overwriting);

				File.Copy(FileFrom, FileTo, Overwriting);
			}
			catch (Exception Ex)
			{
				return Ex.Message.ToString();
			}	
		
			return "";
		}

        [RunScriptAttribute(true)]
		[MethodDescription(new string[3]{"FileExist","Checks if named file exists","FileName:string"})]

		/// <summary>
		/// Indicates if the file exists, returns 'True' or 'False'
		/// </summary>
		/// <param name="FileName">File to check</param>
		/// <returns></returns>
		public static string FileExist(string FileName)
		{
			try
			{
				bool FileExist = true;

				// File.Exists returns false, rather than throwing, for a null or invalid path, so
				// "False" covers those cases too.
				if (File.Exists(FileName))
				{
					return "True";
				}
				else
				{
					return "False";
				}			
			}
			catch (Exception Ex)
			{
				return Ex.Message.ToString();
			}	
		}

        [RunScriptAttribute(true)]
		[MethodDescription(new string[3]{"FileRead","Attempts to read the file into a stream","FileName:string"})]

		/// <summary>
		/// Read the entire stream of the file and returns the string
		/// </summary>
		/// <param name="FileName"></param>
		/// <returns></returns>
		public static string FileRead(string FileName)
		{
			// Returns "" on any error, so an empty file and a failed read look the same.
			try
			{
				StreamReader mySR = new StreamReader(FileName);
				
				string returnString = mySR.ReadToEnd();

				mySR.Close();
				
				return returnString;
				
			}
			catch (Exception)
			{
				return "";
			}
		}


		
	}
}
