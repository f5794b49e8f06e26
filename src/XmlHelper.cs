/*
 * Renders an XmlDocument as indented text by writing it into a memory stream and reading it back.
 * An XmlException during writing yields an empty string instead of propagating.
 */
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using UnityEngine;

public class XmlHelper
{
	public static string PrintXML(XmlDocument document)
	{
		string result = string.Empty;
		MemoryStream memoryStream = new MemoryStream();
		XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.Unicode);
		try
		{
			xmlTextWriter.Formatting = Formatting.Indented;
			document.WriteContentTo(xmlTextWriter);
			xmlTextWriter.Flush();
			memoryStream.Flush();
			// Rewinding lets the reader start at the beginning of what was just written.
			memoryStream.Position = 0L;
			StreamReader streamReader = new StreamReader(memoryStream);
			string text = streamReader.ReadToEnd();
			result = text;
		}
		catch (XmlException)
		{
		}
		memoryStream.Close();
		xmlTextWriter.Close();
		return result;
	}
}
