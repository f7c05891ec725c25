using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DraveLin.Common;
using DraveLin.Properties;

namespace DraveLin.DocComponents
{
	/// <summary>
	/// Provides FeedAggregatorDesigner functionality.
	/// </summary>
	public class FeedAggregatorDesigner : FeedComponentDesigner
	{
		#region Constructors
		/// <summary>
		/// Creates a new <see cref="FeedAggregatorDesigner"/> object.
		/// </summary>
		public FeedAggregatorDesigner()
			: this(new DummyFeedAggregator())
		{
		}
		
		/// <summary>
		/// Creates a new <see cref="FeedAggregatorDesigner"/> object.
		/// </summary>
		/// <param name="component">Component</param>
		public FeedAggregatorDesigner(FeedComponent component)
			: base(component)
		{
			InitializeComponent();
			_component = (FeedAggregator) Component;
			_iconPanel.BackgroundImage = _component.Icon;
			_titleLabel.Text = DesignerDisplayTitle;

			// Make sure there are at least two inlets
			while (_component.In.Count < 2)
				_component.AddInlet();

			// Create outlet socket widget
			_outletSocketControl = new OutletSocketControl();
			_outletSocketControl.Socket = new OutletSocketInfo(_component, "Out", null);
			Controls.Add(_outletSocketControl);

			// Create inlet socket widgets
			_inletSocketControls = new List<InletSocketControl>();
			int insertBeforeIndex = 0;
			foreach (int memberIndex in _component.In.Keys)
			{
				// Controls are appended in the key order of In, one per inlet.
				InletSocketControl inw = InsertInletSocketControl(insertBeforeIndex++);
				inw.Socket = new InletSocketInfo(_component, "In", memberIndex);
			}

			// Setup the context menu
			Menu = new ContextMenu(new[]
			{
				new MenuItem(Resources.FeedComponentMenuShowPff, showPffMenuItem_Click),
				new MenuItem(Resources.FeedComponentMenuShowErrors, showErrorsMenuItem_Click),
				new MenuItem(Resources.FeedComponentMenuDelete, deleteMenuItem_Click),
				new MenuItem("-"),
				new MenuItem(Resources.FeedComponentMenuProperties, propertiesMenuItem_Click)
			});
		}

		private void PositionSocketControls()
		{
			// Bail out if called before initialization
			if (_outletSocketControl == null || _inletSocketControls == null)
				return;

			// Position the outlet socket widget
			_outletSocketControl.Location = new Point(Width / 2 - _outletSocketControl.Width / 2, 0);

			// Position the inlet socket widgets
			int inletSlotWidth = (Width - SOCKET_MARGIN) / _inletSocketControls.Count;
			// Each inlet gets an equal slot after a half margin on each side and is centred in it.
			// With a width of 100 and two inlets, a slot is 46 px, and the second inlet starts at
			// 4 + 46 + (23 - its half width). The slot width divides by the inlet count, so there
			// must be at least one inlet.
			for (int i = 0; i < _inletSocketControls.Count; i++)
			{
				InletSocketControl inw = _inletSocketControls[i];
				inw.Left = SOCKET_MARGIN / 2 + i * inletSlotWidth + (inletSlotWidth / 2 - inw.Width / 2);
			}
		}

		private InletSocketControl InsertInletSocketControl(int beforeIndex)
		{
			// Create an inlet socket widget
			InletSocketControl inw = new InletSocketControl();
			// Top is set only here; PositionSocketControls changes only Left, so a later height
			// change does not move inlets.
			inw.Top = Height - inw.Height; // stay always on bottom edge

			// Store it in the control collection so we can access it easily
			_inletSocketControls.Insert(beforeIndex, inw);
			// The width depends on the inlet count, so the list must be updated before it is
			// recalculated.
			AdjustWidth();
			PositionSocketControls();

			// Add it to the window's control collection to get the paint messages
			Controls.Add(inw);
			return inw;
		}

		private void DeleteInletSocketControl(int index)
		{
			InletSocketControl inw = _inletSocketControls[index];
			_inletSocketControls.RemoveAt(index);
			inw.UnplugAll();
			Controls.Remove(inw);
			inw.Dispose();
			AdjustWidth();
			PositionSocketControls();
		}

		private void AdjustWidth()
		{
			// Needs at least one inlet control, since the first one's width stands for all. If an
			// inlet is 20 px wide, two inlets give 8 + 2 * 28 = 64, which is raised to the 100 px
			// minimum.
			int width = SOCKET_MARGIN + _inletSocketControls.Count * (_inletSocketControls[0].Width + SOCKET_MARGIN);
			Width = width < 100 ? 100 : width;
		}
		#endregion

		#region Private fields
		const int SOCKET_MARGIN = 8;
		const int TRAPEZOID_INDENT = 16;

		private FeedAggregator _component;
		private OutletSocketControl _outletSocketControl;
		private List<InletSocketControl> _inletSocketControls;
		#endregion

		#region Event handlers
		/// <summary>
		/// Handles the Resize event.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			PositionSocketControls();
			base.OnResize(e);
		}
		
		/// <summary>
		/// Reshapes the control's region to make it trapezoidal.
		/// </summary>
		protected override void UpdateRegion()
		{
			using (var path = new System.Drawing.Drawing2D.GraphicsPath())
			{
				path.AddPolygon(new Point[] {
					new Point(TRAPEZOID_INDENT, 0),
					new Point(Width - TRAPEZOID_INDENT, 0),
					new Point(Width, Height),
					new Point(0, Height) });
				// The region clips both painting and mouse hits to the trapezoid, which is 16 px
				// narrower on each side at the top.
				Region = new Region(path);
			}
		}

		private void _iconPanel_MouseEnter(object sender, EventArgs e)
		{
			_iconPanel.BorderStyle = BorderStyle.FixedSingle;
		}

		private void _iconPanel_MouseLeave(object sender, EventArgs e)
		{
			_iconPanel.BorderStyle = BorderStyle.None;
		}

		private void _iconPanel_MouseClick(object sender, MouseEventArgs e)
		{
			// Opens just below the icon, lined up with its border.
			Menu.Show(this, new Point(_iconPanel.Left - 1, _iconPanel.Bottom + 1));
		}

		/// <summary>
		/// Called after editing properties in case we need to override any default views.
		/// </summary>
		protected override void DoPostEditPropertiesProcessing()
		{
			// Synchronize number of inlet sockets with available data
			int availableInletSockets = _component.EditPropertiesInSocketCount;
			if (availableInletSockets != _inletSocketControls.Count)
			{
				while (availableInletSockets > _inletSocketControls.Count)
				{
					// Create a new inlet socket
					int newMemberIndex = _component.AddInlet();
					InletSocketControl inw = InsertInletSocketControl(_inletSocketControls.Count);
					inw.Socket = new InletSocketInfo(_component, "In", newMemberIndex);
				}
				// Unplugged inlets are removed first, scanning from the last one, so existing
				// connections survive when possible. Only if too many remain does the loop below
				// drop plugged inlets.
				for (int i = _inletSocketControls.Count - 1; i >= 0; i--)
				{
					if (availableInletSockets >= _inletSocketControls.Count)
						break;
					if (_inletSocketControls[i].PlugCount == 0)
					{
						_component.RemoveInlet((int) _inletSocketControls[i].Socket.MemberIndex);
						DeleteInletSocketControl(i);
					}
				}
				// Any excess left here is plugged, so the last inlets are removed together with
				// their connections.
				while (availableInletSockets < _inletSocketControls.Count)
				{
					// Remove an old inlet socket
					_inletSocketControls[_inletSocketControls.Count - 1].UnplugAll();
					_component.RemoveInlet((int) _inletSocketControls[_inletSocketControls.Count - 1].Socket.MemberIndex);
					DeleteInletSocketControl(_inletSocketControls.Count - 1);
				}
			}
		}
		
		/// <summary>
		/// Called after PropertyChanged has been raised.
		/// </summary>
		protected override void ComponentPropertyChanged()
		{
			_titleLabel.Text = DesignerDisplayTitle;
		}
		#endregion

		#region Framework Methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if we are disposing.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FeedAggregatorDesigner));
			_titleLabel = new Label();
			_iconPanel = new Panel();
			this.SuspendLayout();
			// 
			// _titleLabel
			// 
			resources.ApplyResources(_titleLabel, "_titleLabel");
			_titleLabel.BackColor = Color.Transparent;
			_titleLabel.Name = "_titleLabel";
			// 
			// _iconPanel
			// 
			resources.ApplyResources(_iconPanel, "_iconPanel");
			_iconPanel.Name = "_iconPanel";
			_iconPanel.MouseLeave += _iconPanel_MouseLeave;
			_iconPanel.MouseClick += _iconPanel_MouseClick;
			_iconPanel.MouseEnter += _iconPanel_MouseEnter;
			// 
			// FeedAggregatorDesigner
			//
			this.Controls.Add(_iconPanel);
			Controls.Add(_titleLabel);
			this.Name = "FeedAggregatorDesigner";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);

		}

		private IContainer components;
		private Label _titleLabel;
		private Panel _iconPanel;
		#endregion

		/// <summary>
		/// Placeholder aggregator for the parameterless constructor; not public, so it stays out of
		/// the toolbox.
		/// </summary>
		private class DummyFeedAggregator : FeedAggregator
		{
		}
	}
}
