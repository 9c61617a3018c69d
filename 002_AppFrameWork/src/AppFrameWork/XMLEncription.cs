/*
 * Saves objects as XML files and loads them back, by default turning each byte, with a repeating
 * character key, into a two-byte value. Serialize writes the XML to memory and passes it to
 * EncryptFileStream, which may first write a plain .xml copy when a value decoded from the
 * registry matches a fixed ID. DeSerialize picks which file to read, decodes it through
 * DecryptFileStream when needed and rewinds the stream before deserializing. The two flags set
 * through EncriptXml switch the transform off in both directions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace AppFrameWork
{
public class XmlEncription
{
	public XmlEncription()
	{

	}

	private bool bDoNotEncrypt = false;
	private bool bDoNotDecrypt = false;
	private string SuperDeveloperID	 ="SUPER_DEVELOPER_ID_PLACEHOLDER";
	private string EncrytionKey =		"ENCRYPTION_KEY_PLACEHOLDER";
	private string KeyID = 				"KEY_ID_PLACEHOLDER";
	private string Extenstion =			".BRIVATRACrypt";
	/// <summary>
	/// The getter reads only the decrypt flag; the setter keeps both flags equal.
	/// </summary>
	public bool EncriptXml
	{
		get
		{
			return !bDoNotDecrypt;
		}

		set
		{
			bDoNotDecrypt = 	!value;
			bDoNotEncrypt = 	!value;
		}

	}

	private string GetDeveloperHashKey()
	{
		try
		{

			RegistryKey SySOFTWAREKey;
			SySOFTWAREKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\CLASSES\.GspdmL");
			if (SySOFTWAREKey == null)
			{
				return "";
			}
			string Id = (string)SySOFTWAREKey.GetValue("Pid");
			if(Id == null)
			{
				return "";
			}
			if(Id == "")
			{
				return "";
			}
			string [] hexBytes = Id.Split('-');
			if(hexBytes == null)
			{
				return "";
			}
			if (hexBytes.Length <= 0)
			{
				return "";
			}

			List<byte> Key = new List<byte>();

			for (int i = 0; i < hexBytes.Length; i++)
			{
				Key.Add(Convert.ToByte(hexBytes[i], 16));
			}

			string strVal = "";
			// Pairs the parsed bytes into big-endian 16-bit values and subtracts the KeyID
			// character at the pair index, cycling through KeyID. An odd byte count makes Key[i+1]
			// throw, and the catch turns that into an empty result.
			for (int i = 0; i < Key.Count ; i = i + 2)
			{
				Int16 temp = (Int16)(((Int16)Key[i] << 8) + (Int16)Key[i+1]);
				strVal += ((char)(temp - KeyID[(i/2) % KeyID.Length])).ToString();
			}


			return strVal;

		}
		catch (Exception)
		{
			return "";
		}


	}


	public void CreateDeveloperXMLCopy(MemoryStream oStream, string strOutFile)
	{

		// Writes the plain copy only when the decoded registry value matches SuperDeveloperID.
		if (GetDeveloperHashKey() != SuperDeveloperID)
		{
			return;
		}

		string strNotEncripted = strOutFile;
		if (strOutFile.EndsWith(".xml") == false)
		{
			strNotEncripted += ".xml";
		}

		FileStream oOut = new FileStream(strNotEncripted, FileMode.Create);

		long lPos = oStream.Position;
		MemoryStream ms2 = new MemoryStream();
		oStream.CopyTo(ms2);
		oStream.Position = lPos;
		ms2.Position = lPos;
		BinaryReader Reader = new BinaryReader(ms2);

		int nBuffer = 500;	
		int KeyIndex =  0; 
		BinaryWriter oWriter = new BinaryWriter(oOut);
		// Writes from the underlying buffer up to Length, so the copy holds the whole stream
		// whatever its Position, which was restored above.
		oOut.Write(oStream.GetBuffer(), 0, (int)oStream.Length);
		oWriter.Close();
		oWriter.Dispose();
		Reader.Close();
		Reader.Dispose();
		oOut.Close();
		oOut.Dispose();

	}


	public string EncryptFileStream(MemoryStream oStream, string strOutFile)
	{
		CreateDeveloperXMLCopy(oStream, strOutFile);

		string strNotEncripted = strOutFile;
		if (strOutFile.EndsWith(Extenstion) == false)
		{
			strNotEncripted += Extenstion;
		}

		FileStream oOut = new FileStream(strOutFile, FileMode.Create);
		oStream.Position = 0;
		BinaryReader Reader = new BinaryReader(oStream);

		int nBuffer = 500;	
		int KeyIndex =  0;
		BinaryWriter oWriter = new BinaryWriter(oOut);
		if (bDoNotEncrypt)
		{
			oOut.Write(oStream.GetBuffer(), 0, (int)oStream.Length);
			oWriter.Close();
			oWriter.Dispose();
			Reader.Close();
			Reader.Dispose();
			oOut.Close();
			oOut.Dispose();
			return strOutFile;
		}
		int Addun = 0;
		while (true)
		{
			byte[] Buffer = Reader.ReadBytes(nBuffer);
			if (Buffer == null)
			{
				break;
			}
			if (Buffer.Length == 0)
			{
				break;
			}

			foreach (byte bVal in Buffer)
			{
				// Each byte is added to the key character at a counter that keeps running across
				// 500-byte chunks, then written as two bytes in BitConverter's byte order. For
				// example, byte 200 with a key code of 120 gives 320 (0x0140), written as 0x40,
				// 0x01 on a little-endian machine, so the file doubles in size.
				UInt16 wVal = (UInt16)(bVal + EncrytionKey[Addun % EncrytionKey.Length]);
				Addun++;
				byte[] arr = BitConverter.GetBytes(wVal);
				oOut.Write(arr, 0, arr.Length);
			}

		}
		oWriter.Close();
		oWriter.Dispose();
		Reader.Close();
		Reader.Dispose();
		oOut.Close();
		oOut.Dispose();
		return strOutFile;
	}

	public MemoryStream DecryptFileStream(string strFileName)
	{

		FileStream oOriginalFileStream = File.Open(strFileName, FileMode.Open);
		BinaryReader Reader = new BinaryReader(oOriginalFileStream);
		int nBuffer = 500;

		int KeyIndex = 0;

		MemoryStream DeEnryptedStream = new MemoryStream();
		if (bDoNotDecrypt)
		{
			DeEnryptedStream.Write(Reader.ReadBytes((int)Reader.BaseStream.Length), 0, (int)Reader.BaseStream.Length);
			Reader.Close();
			oOriginalFileStream.Close();
			return DeEnryptedStream;
		}
		int Remover = 0;
		while (true)
		{
			byte[] Buffer = Reader.ReadBytes(2);
			if (Buffer == null)
			{
				break;
			}
			if (Buffer.Length == 0)
			{
				break;
			}
			// A trailing odd byte shows a message and stops the loop, returning only what was
			// decoded so far.
			if (Buffer.Length != 2)
			{
				MessageBox.Show("error in reading file " + strFileName + ". Buffer unmatched");
				break;
			}
			// Rebuilds the value with the low byte first and subtracts the same cycling key
			// character: 0x40, 0x01 gives 320, and minus 120 gives 200. Remover must advance in
			// step with the counter used to encrypt.
			UInt16 a = (UInt16)((Buffer[1] << 8) + (Buffer[0]));
			byte DevVal = (byte)(a - EncrytionKey[Remover % EncrytionKey.Length]);
			DeEnryptedStream.WriteByte(DevVal);
			Remover++;

		}
		Reader.Close();
		Reader.Dispose();
		oOriginalFileStream.Close();
		oOriginalFileStream.Dispose();
		// The stream is returned positioned at its end, so callers must rewind it, as DeSerialize
		// does.
		return DeEnryptedStream;

	}

	public void Serialize(object oObject, string strFile)
	{	
		string strNewFile =  strFile;

		// Only names ending in .xml, in any case, gain the extension, and only while encryption is
		// on.
		if (strFile.ToUpper().EndsWith(".XML"))
		{
			if (EncriptXml)
			{
				strNewFile = strFile + Extenstion;
			}
		}

		if (oObject == null)
		{
			return;
		}

		XmlSerializer oSerializer = new XmlSerializer(oObject.GetType());

		MemoryStream ms = new MemoryStream();

		oSerializer.Serialize(ms, oObject);

		

		EncryptFileStream(ms, strNewFile);

		ms.Close();

	}

	
	public object DeSerialize(string strFile, Type oType)
	{
		string strNewFile =  strFile;
		Stream ms = null;

		if (strFile.EndsWith(Extenstion))
		{
			if (File.Exists(strNewFile))
			{
				ms = DecryptFileStream(strNewFile);
			}
			else
			{
				return null;
			}
		}
		else
		{
			// An encrypted file next to the given name is preferred over the plain file.
			if(File.Exists(strFile + Extenstion))
			{
				strNewFile = strFile  + Extenstion;
				bool dToDecript = true;
				if(dToDecript)
				{
					ms = DecryptFileStream(strNewFile);
				}
			}
			else if (strFile.ToUpper().EndsWith(".XML"))
			{
				if (File.Exists(strFile))
				{
					ms = File.Open(strFile, FileMode.Open);
				}
				else
				{
					return null;
				}
			}
			else
			{
				// For other names, any failure to open or decode yields null.
				try { 
					if (bDoNotDecrypt)
					{
						ms = File.Open(strFile, FileMode.Open);
					}
					else
					{
						strNewFile = strFile;
						ms = DecryptFileStream(strNewFile);
					}
				}        
				catch (Exception)
				{
					return null;
				}
			}
		}


		XmlSerializer oSerializer = new XmlSerializer(oType);

		ms.Position = 0;

		object oOut = oSerializer.Deserialize(ms);

		ms.Close();
		ms.Dispose();
		return oOut;


	}

}//end class XmlEncription
}//end namespace
