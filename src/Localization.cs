using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The game's texts by language, from an XML dictionary in Resources.
/// </summary>
public static class Localization
{
	private static XmlDocument _dictionary;
	private static Dictionary<string, string> _texts = new Dictionary<string, string>();

	public static void setDictionary(string path)
	{
		_dictionary = new XmlDocument();
		_dictionary.LoadXml(((TextAsset)Resources.Load(path)).text);
	}

	/// <summary>
	/// Picks the entries of the language whose identifier the file Localization/name holds.
	/// </summary>
	public static void setLanguage(string name)
	{
		var language = ((TextAsset)Resources.Load("Localization/" + name)).text.Trim();
		_texts.Clear();
		foreach (XmlElement entries in _dictionary.GetElementsByTagName("language"))
		{
			if (entries.GetAttribute("name") != language)
				continue;
			foreach (XmlElement text in entries.GetElementsByTagName("text"))
				_texts[text.GetAttribute("key")] = text.InnerText;
		}
		if (_texts.Count == 0)
			Debug.LogError("Language not found: " + language);
	}
}
