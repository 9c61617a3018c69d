using System;
using AppFrameWork;

namespace RunScript
{
	/// <summary>
	/// Script values arrive as text, so numeric arguments are parsed inside each function. Any
	/// failure returns "".
	/// </summary>
	public class StringFunctions
	{
        [RunScriptAttribute(true)]
		[MethodDescription(new string[3]{"Join","Joins two strings into one","strInput1:string, strInput2:string"})]

		/// <summary>
		/// Concatenates the string together
		/// </summary>
		/// <param name="strInput1">The first part of the string</param>
		/// <param name="strInput2">The second part of the string</param>
		/// <returns></returns>
		public static string Join(string strInput1, string strInput2)
		{
			// A null part counts as empty, so two nulls give "".
			return strInput1 + strInput2;
		}

        [RunScriptAttribute(true)]
		[MethodDescription(new string[3]{"SplitAndGet","Splits the string and obtain from the specified index",
											"strInput:string, strSplit:string, intIndexOfArrayToTake:string"})]

		/// <summary>
		/// Splits a string and returns a string from the specified index of the split array
		/// </summary>
		/// <param name="strInput"></param>
		/// <param name="strSplit"></param>
		/// <param name="intIndexOfArrayToTake"></param>
		/// <returns></returns>
		public static string SplitAndGet(string strInput,string strSplit, string intIndexOfArrayToTake)
		{
			try
			{
				// The form "char(N)" splits on the character with code N, so "char(44)" splits on
				// ','. Any string containing "char(" takes this path. All ")" are removed before
				// parsing, and a code that is not a number ends in "".
				if(strSplit.IndexOf("char(") != -1 )
				{
					string ss = strSplit.Replace("char(","").Replace(")","");
					int intChar = int.Parse(ss);
					char cSplit = (char)intChar;

					string[] strSplitted = strInput.Split(cSplit);
					int intIdx = int.Parse(intIndexOfArrayToTake);
					// An index past the end returns "". A negative index throws and also returns
					// "". For example, "a,b,c" at index 1 gives "b".
					if (strSplitted.Length>intIdx)
					{
						return strSplitted[intIdx];
					}										
				}
				else
				{
					// StringSplitOptions.None keeps empty entries, so "a,,b" split on "," at index
					// 1 gives "".
					string[] strSplitted = strInput.Split(new string[] { strSplit }, StringSplitOptions.None);
					int intIdx = int.Parse(intIndexOfArrayToTake);
					if (strSplitted.Length>intIdx)
					{
						return strSplitted[intIdx];
					}					
				}

				return "";
			}
			catch (Exception)
			{
				return "";
			}
		}

        [RunScriptAttribute(true)]
		[MethodDescription(new string[3]{"SubString","Retrieves a portion of a string from the input string","strInput:string, StartIndex:string, Length:string"})]

		/// <summary>
		/// Retrieves a portion of the input string from the starting index to a specified length
		/// </summary>
		/// <param name="strInput">The input string</param>
		/// <param name="StartIndex">The starting index to retrieve from</param>
		/// <param name="Length">The length of the string to obtain</param>
		/// <returns></returns>
		public static string SubString(string strInput, string StartIndex, string Length)
		{
			try
			{
				// For example, "abcdef" with 2 and 3 gives "cde". A range that runs past the end,
				// or numbers that do not parse, give "".
				return strInput.Substring(int.Parse(StartIndex), int.Parse(Length));
			}
			catch (Exception)
			{
				return "";
			}
		}

        [RunScriptAttribute(true)]
		[MethodDescription(new string[3]{"Replace","Replace a portion of the given string with the input string","strInput:string, ToReplace:string, ReplaceWith:string"})]

		/// <summary>
		/// Replaces a portion of the input string with the replacing pattern
		/// </summary>
		/// <param name="strInput">The input string</param>
		/// <param name="ToReplace">The pattern to replace</param>
		/// <param name="ReplaceWith">The pattern to replace with</param>
		/// <returns></returns>
		public static string Replace(string strInput, string ToReplace, string ReplaceWith)
		{
			try
			{
				// An empty ToReplace throws and gives "". A null ReplaceWith removes each match.
				return strInput.Replace(ToReplace,ReplaceWith);
			}
			catch (Exception)
			{
				return "";
			}
		}

        [RunScriptAttribute(true)]
		[MethodDescription(new string[3]{"IndexOf","Retrieves the index of the first occurence of a string pattern in the given string","strInput:string, SearchChar:string, StartIndex:string"})]

		/// <summary>
		/// Retrieves the index of the first occurence of a string pattern in the given string
		/// </summary>
		/// <param name="strInput">The strings to search</param>
		/// <param name="SearchChar">The pattern as a char to search</param>
		/// <param name="StartIndex">The starting index of the to begin searching</param>
		/// <returns></returns>
		public static string IndexOf(string strInput, string SearchChar, string StartIndex)
		{
			try
			{
				int _StartIndex = 0;

				// An empty start index means 0. A null start index is not "", so it reaches
				// int.Parse, throws, and gives "".
				if (StartIndex != "")
					_StartIndex = int.Parse(StartIndex);

				// SearchChar must be exactly one character, so "ab" gives "". A character that is
				// not found returns "-1".
				char _SearchChar = char.Parse(SearchChar);

				return strInput.IndexOf(_SearchChar, _StartIndex).ToString();
			}
			catch (Exception)
			{
				return "";
			}
		}
		
		
		
		
	}
}
