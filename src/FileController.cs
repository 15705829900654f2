/*
 * Stores any XmlSerializer-compatible object in PlayerPrefs as Base64 text of its XML and reads it
 * back; save and load wrap this for SaveData under one fixed key.
 */
using System.IO;
using UnityEngine;
using System.Text;
using System;
using System.Xml;
using System.Xml.Serialization;

public class FileController : MonoBehaviour
{
	public static bool Save<T>(string prefKey, T serializableObject)
	{
		var memoryStream = new MemoryStream();

		var serializer = new XmlSerializer(typeof(T));
		serializer.Serialize(memoryStream, serializableObject);
		// Base64 turns the XML bytes into a string, the form PlayerPrefs stores.
		string data = Convert.ToBase64String(memoryStream.ToArray());

		try
		{
			PlayerPrefs.SetString(prefKey, data);
		}
		catch (PlayerPrefsException)
		{
			return false;
		}

		return true;
	}

	public static T Load<T>(string prefKey)
	{
		if (!PlayerPrefs.HasKey(prefKey))
		{
			// A missing key yields default(T), which is null for SaveData and makes GameData fall
			// back to fresh defaults.
			return default(T);
		}

		var serializer = new XmlSerializer(typeof(T));
		var data = PlayerPrefs.GetString(prefKey);
		var memoryStream = new MemoryStream(Convert.FromBase64String(data));

		T result;
		try
		{
			using (XmlReader reader = XmlReader.Create(memoryStream))
			{
				result = (T)serializer.Deserialize(reader);
			}
		}
		catch (InvalidOperationException)
		{
			return default(T);
		}

		return result;
	}

	public void save(SaveData data)
	{
		//保存内容をつくりはじめ
		FileController.Save<SaveData>("Koipuu", data);
		// Writes PlayerPrefs to storage now rather than waiting for the application to quit.
		PlayerPrefs.Save();
	}
	
	//セーブデータ呼ぶ
	public SaveData load()
	{
		return FileController.Load<SaveData>("Koipuu");
	}
}
