/*
 * Reads an RSS feed into a PffDocument. Setting Settings parses the URL text through FeedUrl, and
 * SetUrl then raises PropertiesChanged. Read fetches the bytes through UriResourceManager, so a
 * cached copy may be served. It requires /rss/channel and turns each item into a PffItem whose
 * source is the channel title. Any exception thrown here becomes an error of the document in
 * RefreshData.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using DraveLin.Common;

namespace DraveLin.Components
{
	/// <summary>
	/// Reads an RSS 2.0 feed (channel/item: title, link, description, pubDate) from an http,
	/// https or file URL.
	/// </summary>
	[Serialize]
	public class RSSFeedReader : FeedReader
	{
		/// <summary>
		/// The feed URL as text, as kept in nook files; empty or null for none.
		/// </summary>
		[Serialize]
		public string FeedUrl
		{
			get { return (Url == null) ? null : Url.ToString(); }
			// Empty text clears the URL; any other text must form an absolute Uri, or the
			// constructor throws.
			set { SetUrl(string.IsNullOrEmpty(value) ? null : new Uri(value)); }
		}

		public override ComponentProperty[] Settings
		{
			get
			{
				return new ComponentProperty[] {
					new ComponentTextProperty("Feed URL", "The address of an RSS 2.0 feed: an http, https or file URL.", "", FeedUrl,
						@"^$|^[A-Za-z][A-Za-z0-9+.-]*://\S+$", "The feed URL must be an absolute URL, such as http://127.0.0.1/feed.xml or file:///home/me/feed.xml.")
				};
			}
			set
			{
				FeedUrl = ((ComponentTextProperty)value[0]).Value;
				// The base setter raises PropertiesChanged again, after the one SetUrl raised.
				base.Settings = value;
			}
		}

		protected override PffDocument Read(Uri url)
		{
			XmlDocument xml = new XmlDocument();
			xml.Load(new MemoryStream(UriResourceManager.GetResource(url)));
			XmlNode channel = xml.SelectSingleNode("/rss/channel");
			if (channel == null)
				throw new InvalidDataException(url + " is not an RSS 2.0 feed.");

			string source = Text(channel, "title");
			PffDocument document = new PffDocument();
			foreach (XmlNode node in channel.SelectNodes("item"))
			{
				PffItem item = new PffItem();
				item.Title = Text(node, "title");
				item.Link = Text(node, "link");
				item.Description = Text(node, "description");
				item.Date = ParseDate(Text(node, "pubDate"));
				item.Source = source;
				document.Items.Add(item);
			}
			return document;
		}

		private static string Text(XmlNode node, string name)
		{
			XmlNode child = node.SelectSingleNode(name);
			// A missing element gives "" rather than null, so ParseDate never receives null.
			return (child == null) ? "" : child.InnerText.Trim();
		}

		/// <summary>
		/// An RFC 822 date, as RSS gives it; DateTime.MinValue when there is none.
		/// </summary>
		private static DateTime ParseDate(string text)
		{
			DateTimeOffset date;
			// A trailing " GMT" (or UTC, UT, Z) becomes " +0000", so the offset formats can read
			// it.
			text = Regex.Replace(text, @"\s(GMT|UTC|UT|Z)$", " +0000");
			// Converting to UTC lets items from feeds in different time zones sort correctly in
			// MergeFeedAggregator.
			if (DateTimeOffset.TryParseExact(text, new string[] { "ddd, d MMM yyyy HH:mm:ss zzz", "d MMM yyyy HH:mm:ss zzz", "ddd, d MMM yyyy HH:mm zzz" },
				CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date))
				return date.UtcDateTime;
			if (DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date))
				return date.UtcDateTime;
			// Ticks of MinValue are 0, so the negated key is 0, the largest; undated items sort
			// last in a merge, and Save writes their Date as empty.
			return DateTime.MinValue;
		}
	}
}
