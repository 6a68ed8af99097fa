using System;
using System.Text;
using System.IO;
using System.Xml;
namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// Xml wrapper used for parsing client capabilities.
	/// </summary>
	public class ClientCaps
	{
		private bool _unicode=false;
		private bool _cypher=false;

		internal ClientCaps()
		{}

		/// <summary>
		/// Set the client's xml caps data.
		/// </summary>
		/// <param name="xmlCaps">Capabilities as xml.</param>
		public void SetCaps(string xmlCaps)
		{
			try
			{
				// A new document is built on each call; flags are only ever set to true, so
				// repeated calls add capabilities but never clear them.
				XmlDocument caps=new XmlDocument();
				// With no resolver, external DTDs and entities in the received XML are not
				// fetched.
				caps.XmlResolver=null;
				caps.LoadXml(xmlCaps);
				XmlNodeList nodes=caps.SelectNodes("/netSoul/capsList/caps");
				foreach(XmlNode node in nodes)
				{
					// A caps node with no name attribute throws, and the empty catch then drops
					// the rest of the list.
					switch(String.IsInterned(node.Attributes["name"].Value))
					{
						case "unicode":
							_unicode=true;
							break;
						case "encryption":
							_cypher=true;
							break;
					}
				}

			}
			catch
			{}
		}

		/// <summary>
		/// Gets client's caps data as xml.
		/// </summary>
		public string GetCaps()
		{
			MemoryStream stream=new MemoryStream();
			XmlTextWriter xmlWriter=new XmlTextWriter(stream, Encoding.Default);

			xmlWriter.WriteStartDocument();

			xmlWriter.WriteStartElement("netSoul");
			xmlWriter.WriteStartElement("capsList");

			if(_unicode)
			{
				xmlWriter.WriteStartElement("caps");
				xmlWriter.WriteStartAttribute("name", "");
				xmlWriter.WriteString("unicode");
				xmlWriter.WriteEndAttribute();
				xmlWriter.WriteEndElement();
			}

			if(_cypher)
			{
				xmlWriter.WriteStartElement("caps");
				xmlWriter.WriteStartAttribute("name", "");
				xmlWriter.WriteString("encryption");
				xmlWriter.WriteEndAttribute();
				xmlWriter.WriteEndElement();
			}

			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();

			xmlWriter.WriteEndDocument();
			xmlWriter.Flush();

			// GetBuffer can be larger than the data written, so only stream.Length bytes are
			// decoded; the encoding must match the one passed to the writer.
			return Encoding.Default.GetString(stream.GetBuffer(), 0, (int)stream.Length);
		}
		/// <summary>
		/// Gets the client's unicode support.
		/// </summary>
		public bool Unicode
		{
			get{return _unicode;}
		}
		/// <summary>
		/// Gets the client's encryption support.
		/// </summary>
		public bool Encryption
		{
			get{return _cypher;}
		}
	}
}
