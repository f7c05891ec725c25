using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DraveLin.Common
{
	public class FeedComponentEventArgs : EventArgs
	{
		private readonly FeedComponent _component;

		public FeedComponentEventArgs(FeedComponent component)
		{
			_component = component;
		}

		public FeedComponent Component
		{
			get { return _component; }
		}
	}

	/// <summary>
	/// A step of a nook's pipeline. It hands documents on through its "Out" socket to the
	/// connectors plugged there.
	/// </summary>
	public class FeedComponent : IDisposable
	{
		private static Image _blankIcon;

		private Point _location;
		private string _title;
		private string _description;
		private PffDocument _latestFeedDocument;
		private Nook _owner;

		public event EventHandler RefreshViewProcessingCompleted;
		public event EventHandler PropertiesChanged;

		/// <summary>
		/// The concrete reader, view and aggregator types of every assembly loaded in the process.
		/// </summary>
		public static IEnumerable<Type> EnumerateFeedComponents()
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException ex)
				{
					types = ex.Types;
				}
				foreach (Type t in types)
				{
					if (t != null && t.IsPublic && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null
						&& (t.IsSubclassOf(typeof(FeedReader)) || t.IsSubclassOf(typeof(FeedView)) || t.IsSubclassOf(typeof(FeedAggregator))))
						yield return t;
				}
			}
		}

		/// <summary>
		/// A blank placeholder image.
		/// </summary>
		internal static Image BlankIcon
		{
			get
			{
				if (_blankIcon == null)
					_blankIcon = new Bitmap(16, 16);
				return _blankIcon;
			}
		}

		/// <summary>
		/// The nook holding this component; null while it is in none.
		/// </summary>
		public Nook Owner
		{
			get { return _owner; }
			internal set { _owner = value; }
		}

		/// <summary>
		/// The place on the designer canvas.
		/// </summary>
		public Point Location
		{
			get { return _location; }
			set { _location = value; }
		}

		/// <summary>
		/// The user's name for the component; the display name of its type until one is given.
		/// </summary>
		public string Title
		{
			get { return string.IsNullOrEmpty(_title) ? Name : _title; }
			set { _title = value; OnPropertiesChanged(); }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; OnPropertiesChanged(); }
		}

		/// <summary>
		/// The display name of the component's type.
		/// </summary>
		public virtual string Name
		{
			get { return GetType().Name; }
		}

		public virtual Image Icon
		{
			get { return BlankIcon; }
		}

		/// <summary>
		/// The component's settings; setting them applies them back. None by default.
		/// </summary>
		public virtual ComponentProperty[] Settings
		{
			get { return new ComponentProperty[0]; }
			set { OnPropertiesChanged(); }
		}

		/// <summary>
		/// The last document this component produced or received.
		/// </summary>
		public PffDocument LatestFeedDocument
		{
			get { return _latestFeedDocument; }
			protected set { _latestFeedDocument = value; }
		}

		public bool HasErrors
		{
			get { return _latestFeedDocument != null && _latestFeedDocument.Errors.Count > 0; }
		}

		/// <summary>
		/// Takes a document delivered to the inlet of that member index.
		/// </summary>
		protected internal virtual void Receive(PffDocument document, int? memberIndex)
		{
			_latestFeedDocument = document;
		}

		/// <summary>
		/// Keeps the document as the latest and hands it to every connector plugged into this
		/// component's outlet; then the component's own view (its designer tile) is refreshed.
		/// </summary>
		protected void Deliver(PffDocument document)
		{
			_latestFeedDocument = document;
			if (_owner != null)
				_owner.Deliver(this, document);
			OnRefreshViewProcessingCompleted();
		}

		protected void OnPropertiesChanged()
		{
			if (PropertiesChanged != null)
				PropertiesChanged(this, EventArgs.Empty);
			if (_owner != null)
				_owner.OnChanged();
		}

		protected void OnRefreshViewProcessingCompleted()
		{
			if (RefreshViewProcessingCompleted != null)
				RefreshViewProcessingCompleted(this, EventArgs.Empty);
		}

		public virtual void Dispose()
		{
		}
	}

	/// <summary>
	/// Fetches a feed from its URL and hands it on.
	/// </summary>
	public abstract class FeedReader : FeedComponent
	{
		private Uri _url;

		public Uri Url
		{
			get { return _url; }
		}

		public void SetUrl(Uri url)
		{
			_url = url;
			OnPropertiesChanged();
		}

		/// <summary>
		/// Fetches and hands the document on; with useLatest a document already fetched is
		/// handed on again instead. A failure becomes an error of the document.
		/// </summary>
		public void RefreshData(bool useLatest)
		{
			if (useLatest && LatestFeedDocument != null)
			{
				Deliver(LatestFeedDocument);
				return;
			}
			PffDocument document;
			if (_url == null)
			{
				document = new PffDocument();
			}
			else
			{
				try
				{
					document = Read(_url);
				}
				catch (Exception ex)
				{
					document = new PffDocument();
					document.Errors.Add(new PffError(ex.Message, string.IsNullOrEmpty(Title) ? Name : Title, GetHashCode().ToString()));
					MivaniaTracer.WriteError(GetType(), "RefreshData", "{0}: {1}", _url, ex.Message);
				}
			}
			Deliver(document);
		}

		/// <summary>
		/// Reads the feed at url; throws when it cannot.
		/// </summary>
		protected abstract PffDocument Read(Uri url);
	}

	/// <summary>
	/// Shows the documents it receives in view controls.
	/// </summary>
	public abstract class FeedView : FeedComponent
	{
		private readonly List<Control> _viewControls = new List<Control>();

		public static bool IsFeedView(Type type)
		{
			return typeof(FeedView).IsAssignableFrom(type);
		}

		/// <summary>
		/// A new control showing LatestFeedDocument.
		/// </summary>
		public Control CreateViewControl()
		{
			Control control = NewViewControl();
			_viewControls.Add(control);
			control.Disposed += delegate { _viewControls.Remove(control); };
			UpdateViewControl(control);
			return control;
		}

		/// <summary>
		/// Updates every view control still alive.
		/// </summary>
		public void RefreshView()
		{
			foreach (Control control in _viewControls.ToArray())
				UpdateViewControl(control);
			OnRefreshViewProcessingCompleted();
		}

		protected internal override void Receive(PffDocument document, int? memberIndex)
		{
			LatestFeedDocument = document;
			RefreshView();
		}

		protected abstract Control NewViewControl();

		protected abstract void UpdateViewControl(Control control);
	}

	/// <summary>
	/// Hands on one document made of what its inlets last received.
	/// </summary>
	public abstract class FeedAggregator : FeedComponent
	{
		private readonly SortedDictionary<int, PffDocument> _in = new SortedDictionary<int, PffDocument>();
		private int? _editPropertiesInSocketCount;

		/// <summary>
		/// The inlets by member index, each with the document it last received.
		/// </summary>
		public SortedDictionary<int, PffDocument> In
		{
			get { return _in; }
		}

		/// <summary>
		/// The inlet count the last settings edit asked for; In.Count until then.
		/// </summary>
		public int EditPropertiesInSocketCount
		{
			get { return _editPropertiesInSocketCount ?? _in.Count; }
			protected set { _editPropertiesInSocketCount = value; }
		}

		/// <summary>
		/// Adds an inlet under a new member index and returns it.
		/// </summary>
		public int AddInlet()
		{
			int index = 0;
			foreach (int key in _in.Keys)
				index = Math.Max(index, key + 1);
			_in[index] = null;
			return index;
		}

		public void RemoveInlet(int memberIndex)
		{
			_in.Remove(memberIndex);
		}

		protected internal override void Receive(PffDocument document, int? memberIndex)
		{
			if (memberIndex.HasValue && _in.ContainsKey(memberIndex.Value))
				_in[memberIndex.Value] = document;
			Deliver(Aggregate(_in.Values));
		}

		/// <summary>
		/// One document holding the items and errors of all the documents given.
		/// </summary>
		protected virtual PffDocument Aggregate(IEnumerable<PffDocument> documents)
		{
			PffDocument result = new PffDocument();
			foreach (PffDocument document in documents)
			{
				if (document == null)
					continue;
				result.Items.AddRange(document.Items);
				foreach (PffError error in document.Errors)
					result.Errors.Add(error);
			}
			return result;
		}
	}
}
