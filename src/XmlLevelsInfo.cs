using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The level list: one LevelInfo per level element of the XML TextAsset at a Resources path.
/// </summary>
public class XmlLevelsInfo
{
	public List<LevelInfo> levels = new List<LevelInfo>();

	public XmlLevelsInfo(string path)
	{
		var xml = new XmlDocument();
		xml.LoadXml(((TextAsset)Resources.Load(path)).text);
		foreach (XmlNode level in xml.GetElementsByTagName("level"))
			levels.Add(new LevelInfo());
	}
}
