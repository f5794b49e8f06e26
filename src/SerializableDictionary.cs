/*
 * A Dictionary that XmlSerializer can read and write. Each entry becomes an item element holding
 * key and value children, and each part is serialized with its own type's XmlSerializer.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

[XmlRoot("dictionary")]
public class SerializableDictionary<TKey, TValue>
: Dictionary<TKey, TValue>, IXmlSerializable
{
	#region IXmlSerializable Members
	/// <summary>
	/// Returns null; no schema is provided.
	/// </summary>
	public XmlSchema GetSchema()
	{
		return null;
	}

	public void ReadXml(XmlReader reader)
	{
		XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
		XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

		// An empty element such as <dictionary/> has no end tag. So after stepping past it, the
		// method returns without looking for one.
		bool wasEmpty = reader.IsEmptyElement;
		reader.Read();

		if (wasEmpty)
			return;

		// Reads items until the wrapper's end tag. Add throws if the same key appears twice.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.ReadStartElement("item");

			reader.ReadStartElement("key");
			TKey key = (TKey)keySerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement("value");
			TValue value = (TValue)valueSerializer.Deserialize(reader);
			reader.ReadEndElement();

			this.Add(key, value);

			reader.ReadEndElement();
			// Skips whitespace between items, so the loop check sees the next element or the end
			// tag.
			reader.MoveToContent();
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Writes only the items. The surrounding element is written by the caller's serializer.
	/// </summary>
	public void WriteXml(XmlWriter writer)
	{
		XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
		XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
		foreach (TKey key in this.Keys)
		{
			writer.WriteStartElement("item");

			writer.WriteStartElement("key");
			keySerializer.Serialize(writer, key);
			writer.WriteEndElement();

			writer.WriteStartElement("value");
			TValue value = this[key];
			valueSerializer.Serialize(writer, value);
			writer.WriteEndElement();

			writer.WriteEndElement();
		}
	}
	#endregion
}
