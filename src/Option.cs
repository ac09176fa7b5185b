/*
 * Serializes a subclass to XML and back, keeping a writable copy under the persistent data path
 * and a seed copy under Resources/XML, both named after the type's full name. Load copies the seed
 * into persistent storage when asked or when no persistent file exists, then reads and
 * deserializes it, optionally decrypting with SimpleAES. Save writes the persistent file,
 * optionally encrypted, or in the editor writes the Resources seed file.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.IO;
using System;
using System.Text;

[Serializable]
public abstract class Option
{

	/// <summary>
	/// Saves the data.
	/// </summary>
	/// <param name="SaveOnBuild">If set to <c>true</c> save the file on the resources folder (editor only) instead of persistent data path.</param>
	/// <param name="isEncrypted">If set to <c>true</c> the saved file is encrypted.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public void Save<T>(bool SaveOnBuild, bool isEncrypted = false) where T : Option
	{
		System.Type type = typeof(T);
		XmlSerializer writer = 
			new XmlSerializer (type);

		var path = 
			Path.Combine(Application.persistentDataPath,
                              type.FullName);

		var pathAppData = Path.Combine (Application.dataPath + "/Resources/XML/", 
			type.FullName);

		// Every writer opens with append false, so each save replaces the whole file.
		bool append = false;
		System.Text.Encoding enco 
			= System.Text.Encoding.GetEncoding ("UTF-8");

		path += ".xml";
		pathAppData += ".xml";

		if (!SaveOnBuild) {
			if (isEncrypted) {

				// The encrypted path writes plain XML first, then reloads it with external
				// resolution off, encrypts its OuterXml and overwrites the same file with the
				// returned bytes.
				using (StreamWriter file = new StreamWriter (path, append, enco)) {
					writer.Serialize (file, this);
					file.Close ();
				}

				StreamReader sr = new StreamReader (path, System.Text.Encoding.GetEncoding ("UTF-8"));
				XmlDocument xmlDoc = new XmlDocument ();
				xmlDoc.XmlResolver = null;
				xmlDoc.Load (sr);
				string toEncrypt = xmlDoc.OuterXml;
				SimpleAES aes = new SimpleAES ();
				sr.Close ();

				byte[] toSave = aes.Encrypt (toEncrypt);
				File.WriteAllBytes (path, toSave);
			} else {
				
				using (StreamWriter file = new StreamWriter (path, append, enco)) {
					writer.Serialize (file, this);
					file.Close ();
				}
			}
		} else {
			// Outside the editor a build save writes nothing.
			if (Application.isEditor) {
				using (StreamWriter file = new StreamWriter (pathAppData, append, enco)) {
					// Only this branch catches serialization errors; they are logged and the save
					// is dropped.
					try {
						writer.Serialize (file, this);
						file.Close ();
					} catch (Exception e) {
						Debug.LogError ("Exception: " + e.Message);
					}
				}
			}
		}
	}


	//Load an option from the game.
	public static T Load<T>(bool loadFromBuild = false, bool isEncrypted = false) where T : Option
	{
		System.Type type = typeof(T);
		XmlSerializer reader = 
			new XmlSerializer (type);

		T result;
		string xmlDocLoaded = string.Empty;
		StringBuilder sb = new StringBuilder();

		var path = 
			System.IO.Path.Combine(Application.persistentDataPath,
				type.FullName + ".xml");

        // For a type named A.B, the persistent file is A.B.xml and the seed is the TextAsset at
        // Resources path XML/A.B.
        bool copiedFromBuild = loadFromBuild || !File.Exists(path);
        if (copiedFromBuild) {
            Debug.Log("Loading " + type.FullName + " from build...");

            TextAsset ts = 
                Resources.Load<TextAsset>("XML/" + type.FullName);

            // The seed text overwrites any existing persistent file before reading, so a build
            // load discards local changes.
            if (ts != null) {
                Debug.Log("Saving on machine... " + path);
                using (var fileStream = File.Create(path))
                {
                    var xml = new UTF8Encoding(true).GetBytes(ts.text);
                    fileStream.Write(xml, 0, xml.Length);
                }
            }
            else {
                // With no seed and no persistent file, the read below throws
                // FileNotFoundException, which is an IOException, so Load returns null.
                Debug.LogError("Missing file from build!");
            }
        }
        else
        {
            Debug.Log(type.FullName + " loaded." + path);
        }

        try {
            using (StreamReader sr = new StreamReader (path, System.Text.Encoding.UTF8))
            {
                string line;

                // Reading line by line rebuilds the text with the platform's line endings.
                while ((line = sr.ReadLine()) != null)
                {
                    sb.AppendLine(line);
                }
            }
		}
		catch(System.IO.IOException) {
			Debug.LogWarning("Reading error on "+type.FullName);
			return null;
		}


		// Encrypted files are decrypted from their raw bytes, and a decryption failure also yields
		// null. The text read above is then unused. A copy just made from the build is plain XML.
		if (isEncrypted && !copiedFromBuild)
		{
            byte[] bytes = File.ReadAllBytes(path);

            SimpleAES aes = 
					new SimpleAES();
				try{
					xmlDocLoaded = aes.Decrypt (bytes);
				}catch(Exception) {
					return null;
				}

        }
		else
		{
			xmlDocLoaded = sb.ToString ();
		}

		using (StringReader read = new StringReader (xmlDocLoaded))
		{
			// Deserialization errors are not caught here and reach the caller.
			result = (T)reader.Deserialize(read);
		}

		return result;
	}

}
