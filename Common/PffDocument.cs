using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml;

namespace DraveLin.Common
{
	/// <summary>
	/// One entry of a feed document.
	/// </summary>
	public class PffItem
	{
		public string Title { get; set; }
		public string Link { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// DateTime.MinValue when the feed gave no date.
		/// </summary>
		public DateTime Date { get; set; }
		public string Source { get; set; }
	}

	/// <summary>
	/// A failure recorded in a feed document: what went wrong, the component that failed and an
	/// id of that component.
	/// </summary>
	public class PffError
	{
		public PffError(string message, string source, string uid)
		{
			Message = message;
			Source = source;
			Uid = uid;
		}

		public string Message { get; private set; }
		public string Source { get; private set; }
		public string Uid { get; private set; }
	}

	public class PffErrorCollection : Collection<PffError>
	{
	}

	/// <summary>
	/// The feed document that passes along connectors: a list of items and the errors met while
	/// making it.
	/// </summary>
	public class PffDocument
	{
		private readonly List<PffItem> _items = new List<PffItem>();
		private readonly PffErrorCollection _errors = new PffErrorCollection();

		public List<PffItem> Items
		{
			get { return _items; }
		}

		public PffErrorCollection Errors
		{
			get { return _errors; }
		}

		/// <summary>
		/// Writes the document as XML.
		/// </summary>
		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement("PffDocument");
			foreach (PffItem item in _items)
			{
				writer.WriteStartElement("Item");
				writer.WriteElementString("Title", item.Title ?? "");
				writer.WriteElementString("Link", item.Link ?? "");
				writer.WriteElementString("Description", item.Description ?? "");
				writer.WriteElementString("Date", item.Date == DateTime.MinValue ? "" : item.Date.ToString("u", CultureInfo.InvariantCulture));
				writer.WriteElementString("Source", item.Source ?? "");
				writer.WriteEndElement();
			}
			foreach (PffError error in _errors)
			{
				writer.WriteStartElement("Error");
				writer.WriteAttributeString("Source", error.Source ?? "");
				writer.WriteAttributeString("Uid", error.Uid ?? "");
				writer.WriteString(error.Message ?? "");
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
