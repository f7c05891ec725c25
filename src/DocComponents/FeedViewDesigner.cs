/*
 * Hosts a FeedView component on a designer surface. The constructor builds the child controls,
 * connects the "In" inlet socket to the component, fills the body panel with the control the
 * component creates, and shows the component's icon and title. Clicking the icon opens a context
 * menu: refresh is handled here, and the other handlers are inherited. A component property change
 * only updates the title text.
 */
using System;
using DraveLin.Common;
using System.ComponentModel;
using System.Windows.Forms;
using DraveLin.Properties;
using System.Drawing;

namespace DraveLin.DocComponents
{
	public class FeedViewDesigner : FeedComponentDesigner
	{
		private FeedView _component;

		#region Views
		private InletSocketControl _inSocketControl;
		private Panel _viewControlContainerPanel;
		private Label _titleLabel;
		private Panel _iconPanel;
		#endregion

		public FeedViewDesigner()
			: this(new DummyFeedView())
		{ }

		/// <summary>
		/// The component must be a FeedView, or the cast throws InvalidCastException.
		/// InitializeComponent runs first so that the socket control and the panels exist before
		/// they are filled.
		/// </summary>
		public FeedViewDesigner(FeedComponent component)
			: base(component)
		{
			InitializeComponent();
			_component = (FeedView)component;
			_inSocketControl.Socket = new InletSocketInfo(_component, "In", null);
			var viewControl = _component.CreateViewControl();
			// Docking makes the view fill the container panel, so it resizes with the designer.
			viewControl.Dock = DockStyle.Fill;
			_viewControlContainerPanel.Controls.Add(viewControl);
			_iconPanel.BackgroundImage = _component.Icon;
			_titleLabel.Text = DesignerDisplayTitle;

			this.Menu = new ContextMenu(new MenuItem[] {
				new MenuItem(Resources.FeedComponentMenuShowPff, new EventHandler(showPffMenuItem_Click)),
				new MenuItem(Resources.FeedComponentMenuShowErrors, new EventHandler(showErrorsMenuItem_Click)),
				new MenuItem(Resources.FeedComponentMenuDelete, deleteMenuItem_Click),
				new MenuItem("-"),
				new MenuItem(Resources.FeedComponentMenuRefresh, new EventHandler(refreshMenuItem_Click)),
				new MenuItem("-"),
				new MenuItem(Resources.FeedComponentMenuProperties, new EventHandler(propertiesMenuItem_Click))
			});
		}

		protected override void ComponentPropertyChanged()
		{
			_titleLabel.Text = this.DesignerDisplayTitle;
		}

		private void _iconPanel_MouseClick(object sender, MouseEventArgs e)
		{
			// The menu opens one pixel left of and one pixel below the icon's lower-left corner.
			this.Menu.Show(this, new Point(_iconPanel.Left - 1, _iconPanel.Bottom + 1));
		}

		private void _iconPanel_MouseEnter(object sender, EventArgs e)
		{
			// The border shows only while the pointer is over the icon; MouseLeave removes it
			// again.
			_iconPanel.BorderStyle = BorderStyle.FixedSingle;
		}

		private void _iconPanel_MouseLeave(object sender, EventArgs e)
		{
			_iconPanel.BorderStyle = BorderStyle.None;
		}

		protected void refreshMenuItem_Click(object sender, EventArgs e)
		{
			_component.RefreshView();
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FeedViewDesigner));
			this._inSocketControl = new DraveLin.DocComponents.InletSocketControl();
			this._viewControlContainerPanel = new System.Windows.Forms.Panel();
			this._titleLabel = new System.Windows.Forms.Label();
			this._iconPanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// _inSocketControl
			// 
			resources.ApplyResources(this._inSocketControl, "_inSocketControl");
			this._inSocketControl.Name = "_inSocketControl";
			// 
			// _viewControlContainerPanel
			// 
			resources.ApplyResources(this._viewControlContainerPanel, "_viewControlContainerPanel");
			this._viewControlContainerPanel.Name = "_viewControlContainerPanel";
			// 
			// _titleLabel
			// 
			resources.ApplyResources(this._titleLabel, "_titleLabel");
			this._titleLabel.Name = "_titleLabel";
			// 
			// _iconPanel
			// 
			resources.ApplyResources(this._iconPanel, "_iconPanel");
			this._iconPanel.Name = "_iconPanel";
			this._iconPanel.MouseLeave += new System.EventHandler(this._iconPanel_MouseLeave);
			this._iconPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this._iconPanel_MouseClick);
			this._iconPanel.MouseEnter += new System.EventHandler(this._iconPanel_MouseEnter);
			// 
			// FeedViewDesigner
			// 
			this.Controls.Add(this._iconPanel);
			this.Controls.Add(this._viewControlContainerPanel);
			this.Controls.Add(this._inSocketControl);
			this.Controls.Add(this._titleLabel);
			this.Name = "FeedViewDesigner";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Placeholder view for the parameterless constructor; not public, so it stays out of the
		/// toolbox.
		/// </summary>
		private class DummyFeedView : FeedView
		{
			protected override Control NewViewControl()
			{
				return new Control();
			}

			protected override void UpdateViewControl(Control control)
			{
			}
		}
	}
}
