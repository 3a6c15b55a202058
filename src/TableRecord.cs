/*
 * Loads and saves XmlSerializer data: read-only tables from Unity resources, and records either in
 * PlayerPrefs or in files that can be DES-encrypted. Saving can also keep a ".bak" copy, and
 * loading falls back to that copy once when the main read or parse fails. In the editor both
 * backup and encryption are turned off, so files written there are plain XML. lastException is
 * reset at the start of each LoadRecord and SaveRecord call and is set when a file read or a write
 * throws.
 */
using UnityEngine;

using System.IO;
using System.Text;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;
using PriveLio.Diagnostics;

public class TableRecord
{
	public static bool lastException = false;

	public static void Swap<T> (ref T lhs, ref T rhs)
	{
		T temp;
		temp = lhs;
		lhs = rhs;
		rhs = temp;
	}

	/// <summary>
	/// Hashes the text's bytes in the platform default encoding and writes each byte as two
	/// lowercase hex digits, padding values below 16 with a leading zero, so the result is always
	/// 32 characters.
	/// </summary>
	public static string MD5 (string password)
	{
		byte[] textBytes = System.Text.Encoding.Default.GetBytes (password);

		try {
			System.Security.Cryptography.MD5CryptoServiceProvider cryptHandler;
			cryptHandler = new System.Security.Cryptography.MD5CryptoServiceProvider ();
			byte[] hash = cryptHandler.ComputeHash (textBytes);
			string ret = string.Empty;
			foreach (byte a in hash) {
				if (a < 16) {
					ret = ret + "0" + a.ToString ("x");
				} else {
					ret += a.ToString ("x");
				}
			}
			return ret;
		} catch {
			throw;
		}
	}

	public static bool Load<T>(string xmlData, ref T tables) where T : class, new()
	{
		// Null or empty input is not an error: tables gets a fresh T and the method returns true.
		if (xmlData != null && 0 < xmlData.Length)
		{
			XmlSerializer 	serializer;
			serializer = new XmlSerializer(typeof(T));

			try
			{
				StringReader	reader;				
				reader = new StringReader(xmlData);
				XmlReaderSettings settings = new XmlReaderSettings();
				// With no resolver, the reader does not fetch external resources referenced by the
				// XML.
				settings.XmlResolver = null;
				tables = serializer.Deserialize(XmlReader.Create(reader, settings)) as T;				
			}
			catch(Exception e)
			{
				Debug.Log("Load Exception " + e.Message.ToString());
				// On a parse failure tables still gets a usable empty T, and the false result
				// tells the caller to look elsewhere.
				tables = new T();
				return false;
			}
		}
		else
		{
			tables = new T();
		}
		return true;
	}
	
	
	public static T LoadTable<T>(string xmlFile) where T:class, new()
	{
		string xmlData = string.Empty;
		// A missing resource leaves xmlData empty, so Load yields a new T.
		TextAsset assets = Resources.Load(xmlFile) as TextAsset;
		if(null != assets)
		{
			xmlData = assets.text;
		}
		
		T tables = null;
		Load(xmlData, ref tables );
		
		Resources.UnloadAsset( assets );
		return tables;
	}
	


	
	public static T LoadRecord<T>(string xmlFile, bool backup = true, bool encrypt = true, bool playerPref = false) where T:class, new()
	{
		if(Application.isEditor)
		{
			backup = false;
			encrypt = false;
		}
		
		lastException = false;
		string xmlData = string.Empty;
		bool retry = false;
		if(playerPref)
		{
			// The PlayerPrefs key is the path with the persistent data path removed, which is the
			// same key SaveRecord writes.
			string key = xmlFile.Replace(Application.persistentDataPath, string.Empty);
			
			if(PlayerPrefs.HasKey(key))
			{
				xmlData = PlayerPrefs.GetString (key);
			}
			else
			{
				// A second key, the MD5 of the full path, is tried when the short key is missing;
				// if neither key exists the load falls back as on a failure.
				string enckey = MD5(xmlFile);
				if(PlayerPrefs.HasKey(enckey))
				{
					xmlData = PlayerPrefs.GetString (enckey);
				}
				else
				{
					retry = true;
				}
			}	
			
			
		}
		else
		if(File.Exists(xmlFile))
		{
			FileStream				fileStream = null;
			try
			{
			// encrypt has to match how SaveRecord wrote the file; a mismatch yields text that
			// fails to decrypt or parse, which leads to the backup fallback.
			if(false == encrypt)
			{
				StreamReader 	stream;				
				stream = new StreamReader(xmlFile);				
				
				xmlData = stream.ReadToEnd();				
				stream.Close();
			}
			else
			{
				fileStream = new FileStream(xmlFile, FileMode.Open, FileAccess.Read);
				
				DESCryptoServiceProvider cryptoProvider;
				cryptoProvider = new DESCryptoServiceProvider();
				
				// The key and IV must equal those in SaveRecord, or decryption fails and the read
				// is treated as an error.
				cryptoProvider.Key = System.Text.Encoding.ASCII.GetBytes("CHANGEME");
				cryptoProvider.IV = System.Text.Encoding.ASCII.GetBytes("CHANGEME");
				

				CryptoStream 			cryptoStream;
				cryptoStream = new CryptoStream(fileStream, cryptoProvider.CreateDecryptor(), CryptoStreamMode.Read);
				
				StreamReader 			reader;
				reader = new StreamReader(cryptoStream, System.Text.Encoding.UTF8);
				
				xmlData = reader.ReadToEnd();
				
				reader.Close();
				fileStream.Close();
			}
			}
			catch(Exception e)
			{
				// Only a read failure here sets lastException; a missing file or key, or
				// unparsable text, sets retry alone.
				Debug.Log("LoadRecord Exception " + xmlFile + "  " + e.Message.ToString());
				if(fileStream != null) fileStream.Close();
				retry = true;
				lastException = true;
			}
		}
		else
		{
			retry = true;
		}
		
		// records starts as a fresh T, so a failed read without a backup still returns an empty
		// object.
		T records = new T();
		if( false == retry && false == Load(xmlData, ref records) )
		{
			retry = true;
		}
		
		// The backup call resets lastException at its own start, so after a fallback the flag
		// describes the backup read, not the first one.
		if( retry && backup)
		{
			// The backup is loaded with backup off, so the fallback never goes deeper than one
			// ".bak". A record kept in PlayerPrefs takes the backup saved there, else the backup file.
			bool prefBackup = playerPref && PlayerPrefs.HasKey(xmlFile.Replace(Application.persistentDataPath, string.Empty) + ".bak");
			return LoadRecord<T>(xmlFile + ".bak", false, encrypt, prefBackup);
		}
		return records;
	}
	
	

	
	
	public static bool SaveRecord<T>(string xmlFile, T records, bool backup = true, bool encrypt = true, bool playerPref = false) where T:class, new()
	{
		if(Application.isEditor)
		{
			backup = false;
			encrypt = false;
		}
		
		lastException = false;
		XmlDocument 	doc;
		doc = new XmlDocument();

		XmlSerializer 	serializer;
		serializer = new XmlSerializer(typeof(T));
		
		string xmlData = string.Empty;
		FileStream				fileStream = null;
		try
		{		
			if(playerPref)
			{
				// For PlayerPrefs the XML is built in a string writer, because the whole text is
				// stored as one string value.
				StringWriter	stringWriter;
				stringWriter = new StringWriter();
		
				XmlTextWriter 	xmlWriter;
				xmlWriter = new XmlTextWriter(stringWriter);
				
				serializer.Serialize(xmlWriter, records);
				doc.Save(xmlWriter);
				xmlWriter.Close();

				xmlData = stringWriter.ToString();
				
				stringWriter.Close();
				
				
				// The key drops the persistent data path, matching the key LoadRecord looks up
				// first.
				xmlFile = xmlFile.Replace(Application.persistentDataPath, string.Empty);
				PlayerPrefs.SetString(xmlFile, xmlData);
			}
			else
			if(false == encrypt)
			{
				XmlTextWriter xmlWriter;
				xmlWriter = new XmlTextWriter(xmlFile, null);
				
				serializer.Serialize(xmlWriter, records);
				doc.Save(xmlWriter);

				xmlWriter.Close();
			}
			else
			{
				// FileMode.Create truncates any existing file before the encrypted XML is written.
				fileStream = new FileStream(xmlFile, FileMode.Create, FileAccess.Write);
				
				DESCryptoServiceProvider cryptoProvider;
				cryptoProvider = new DESCryptoServiceProvider();
				
				cryptoProvider.Key = System.Text.Encoding.ASCII.GetBytes("CHANGEME");
				cryptoProvider.IV = System.Text.Encoding.ASCII.GetBytes("CHANGEME");

				CryptoStream 			cryptoStream;				
				cryptoStream = new CryptoStream(fileStream, cryptoProvider.CreateEncryptor(), CryptoStreamMode.Write);
				
				XmlTextWriter 	xmlWriter;
				xmlWriter = new XmlTextWriter(cryptoStream, null);
				
				serializer.Serialize(xmlWriter, records);
				doc.Save(xmlWriter);

				xmlWriter.Close();
				cryptoStream.Close();
				
				fileStream.Close();
			}
		}
		catch(Exception e)
		{
			Debug.Log("SaveRecord Exception " + e.Message.ToString());
			if(fileStream != null) fileStream.Close();
			lastException = true;
			return false;			
		}
		
		// Reached only after a successful write, so the backup always copies data that was just
		// saved.
		if( false == lastException && backup)
		{
			if(playerPref)
			{
				// xmlFile was already shortened above, so this key is the short key plus ".bak",
				// which LoadRecord checks before picking where to read the backup.
				string key = xmlFile + ".bak";
				PlayerPrefs.SetString(key, xmlData);
			}
			else
			{
				try
				{
					File.Copy(xmlFile, xmlFile + ".bak", true);
				}
				catch(Exception e)
				{
					// A failed backup copy is only logged; the save itself still reports success.
					Debug.Log("SaveBackup Exception " + e.Message.ToString());		
				}
			}
		}
		return true;
	}
}
