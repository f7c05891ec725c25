using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;

using DraveLin.Common;

namespace DraveLin.DocComponents
{
	/// <summary>
	/// Summary description for NookDesignerForm.
	/// </summary>
	public class NookDesignerForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private SplitContainer _leftRightSplitContainer;
		private Panel _rightPanel;
		private Panel _scrollingPanel;
		private Label _lableRightTitle;
		private SplitContainer _leftTopBottomSplitContainer;
		private Panel _leftTopPanel;
		private Label _labelLeftTopTitle;
		private Panel _leftBottomPanel;
		private Label _labelLeftBottomTitle;
		private NookDesigner _nookDesigner;

		// Used only to backup the nook to restore when the user aborts the NookDesinger
		// after having edited.
		private string _backupNookXml;
		private bool _isDashboardDirty;
		private Panel _rightBodyPanel;
		private ToolStripContainer _toolStripContainer1;
		private ToolStrip _toolStrip1;
		private ToolStripButton _saveButton;
		private ToolStripButton _cancelButton;
		private ToolStripSeparator _toolStripSeparator1;
		private ToolStripButton _restoreDefaultsButton;
		private Panel _leftTopBodyPanel;
		private Label _settingsLabel;
		private TextBox _descriptionTextBox;
		private Label _descriptionLabel;
		private TextBox _titleTextBox;
		private Label _labelNookName;
		private Panel _settingsPanel;
		private ComponentImageProperty _iconProperty;
	   private ComponentDropDownProperty _borderStyleProperty;
	   private ComponentFontProperty _headerFontProperty;
	   private ComponentColorProperty _headerForegroundColorProperty;
	   private ComponentColorProperty _headerBackgroundColorProperty;
	   private ComponentFontProperty _bodyFontProperty;
	   private ComponentColorProperty _bodyForegroundColorProperty;
	   private ComponentColorProperty _bodyBackgroundColorProperty;
	   private ComponentColorProperty _footerBackgroundColorProperty;
	   private ComponentColorProperty _footerForegroundColorProperty;
		private ToolTip _toolTip1;
	   private ComponentMaskedTextProperty _mininumRefreshPeriodProperty;
		private TreeView _toolboxTreeView;
		private ImageList _toolboxImageList;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NookDesignerForm));
			this._toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this._leftRightSplitContainer = new System.Windows.Forms.SplitContainer();
			this._leftTopBottomSplitContainer = new System.Windows.Forms.SplitContainer();
			this._leftTopPanel = new System.Windows.Forms.Panel();
			this._leftTopBodyPanel = new System.Windows.Forms.Panel();
			this._settingsPanel = new System.Windows.Forms.Panel();
			this._settingsLabel = new System.Windows.Forms.Label();
			this._descriptionTextBox = new System.Windows.Forms.TextBox();
			this._descriptionLabel = new System.Windows.Forms.Label();
			this._titleTextBox = new System.Windows.Forms.TextBox();
			this._labelNookName = new System.Windows.Forms.Label();
			this._labelLeftTopTitle = new System.Windows.Forms.Label();
			this._leftBottomPanel = new System.Windows.Forms.Panel();
			this._toolboxTreeView = new System.Windows.Forms.TreeView();
			this._toolboxImageList = new System.Windows.Forms.ImageList(this.components);
			this._labelLeftBottomTitle = new System.Windows.Forms.Label();
			this._rightPanel = new System.Windows.Forms.Panel();
			this._rightBodyPanel = new System.Windows.Forms.Panel();
			this._scrollingPanel = new System.Windows.Forms.Panel();
			this._nookDesigner = new DraveLin.DocComponents.NookDesigner();
			this._lableRightTitle = new System.Windows.Forms.Label();
			this._toolStrip1 = new System.Windows.Forms.ToolStrip();
			this._saveButton = new System.Windows.Forms.ToolStripButton();
			this._cancelButton = new System.Windows.Forms.ToolStripButton();
			this._toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._restoreDefaultsButton = new System.Windows.Forms.ToolStripButton();
			this._toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this._toolStripContainer1.ContentPanel.SuspendLayout();
			this._toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this._toolStripContainer1.SuspendLayout();
			this._leftRightSplitContainer.Panel1.SuspendLayout();
			this._leftRightSplitContainer.Panel2.SuspendLayout();
			this._leftRightSplitContainer.SuspendLayout();
			this._leftTopBottomSplitContainer.Panel1.SuspendLayout();
			this._leftTopBottomSplitContainer.Panel2.SuspendLayout();
			this._leftTopBottomSplitContainer.SuspendLayout();
			this._leftTopPanel.SuspendLayout();
			this._leftTopBodyPanel.SuspendLayout();
			this._leftBottomPanel.SuspendLayout();
			this._rightPanel.SuspendLayout();
			this._rightBodyPanel.SuspendLayout();
			this._scrollingPanel.SuspendLayout();
			this._toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _toolStripContainer1
			// 
			this._toolStripContainer1.BottomToolStripPanelVisible = false;
			resources.ApplyResources(this._toolStripContainer1.ContentPanel, "_toolStripContainer1.ContentPanel");
			this._toolStripContainer1.ContentPanel.Controls.Add(this._leftRightSplitContainer);
			resources.ApplyResources(this._toolStripContainer1, "_toolStripContainer1");
			this._toolStripContainer1.LeftToolStripPanelVisible = false;
			this._toolStripContainer1.Name = "_toolStripContainer1";
			this._toolStripContainer1.RightToolStripPanelVisible = false;
			// 
			// _toolStripContainer1.TopToolStripPanel
			// 
			this._toolStripContainer1.TopToolStripPanel.Controls.Add(this._toolStrip1);
			// 
			// _leftRightSplitContainer
			// 
			resources.ApplyResources(this._leftRightSplitContainer, "_leftRightSplitContainer");
			this._leftRightSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this._leftRightSplitContainer.Name = "_leftRightSplitContainer";
			// 
			// _leftRightSplitContainer.Panel1
			// 
			this._leftRightSplitContainer.Panel1.Controls.Add(this._leftTopBottomSplitContainer);
			// 
			// _leftRightSplitContainer.Panel2
			// 
			this._leftRightSplitContainer.Panel2.Controls.Add(this._rightPanel);
			// 
			// _leftTopBottomSplitContainer
			// 
			resources.ApplyResources(this._leftTopBottomSplitContainer, "_leftTopBottomSplitContainer");
			this._leftTopBottomSplitContainer.Name = "_leftTopBottomSplitContainer";
			// 
			// _leftTopBottomSplitContainer.Panel1
			// 
			this._leftTopBottomSplitContainer.Panel1.Controls.Add(this._leftTopPanel);
			// 
			// _leftTopBottomSplitContainer.Panel2
			// 
			this._leftTopBottomSplitContainer.Panel2.Controls.Add(this._leftBottomPanel);
			// 
			// _leftTopPanel
			// 
			this._leftTopPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._leftTopPanel.Controls.Add(this._leftTopBodyPanel);
			this._leftTopPanel.Controls.Add(this._labelLeftTopTitle);
			resources.ApplyResources(this._leftTopPanel, "_leftTopPanel");
			this._leftTopPanel.Name = "_leftTopPanel";
			// 
			// _leftTopBodyPanel
			// 
			resources.ApplyResources(this._leftTopBodyPanel, "_leftTopBodyPanel");
			this._leftTopBodyPanel.Controls.Add(this._settingsPanel);
			this._leftTopBodyPanel.Controls.Add(this._settingsLabel);
			this._leftTopBodyPanel.Controls.Add(this._descriptionTextBox);
			this._leftTopBodyPanel.Controls.Add(this._descriptionLabel);
			this._leftTopBodyPanel.Controls.Add(this._titleTextBox);
			this._leftTopBodyPanel.Controls.Add(this._labelNookName);
			this._leftTopBodyPanel.Name = "_leftTopBodyPanel";
			// 
			// _settingsPanel
			// 
			resources.ApplyResources(this._settingsPanel, "_settingsPanel");
			this._settingsPanel.BackColor = System.Drawing.SystemColors.Window;
			this._settingsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._settingsPanel.Name = "_settingsPanel";
			// 
			// _settingsLabel
			// 
			resources.ApplyResources(this._settingsLabel, "_settingsLabel");
			this._settingsLabel.Name = "_settingsLabel";
			// 
			// _descriptionTextBox
			// 
			resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
			this._descriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._descriptionTextBox.Name = "_descriptionTextBox";
			// 
			// _descriptionLabel
			// 
			resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
			this._descriptionLabel.Name = "_descriptionLabel";
			// 
			// _titleTextBox
			// 
			resources.ApplyResources(this._titleTextBox, "_titleTextBox");
			this._titleTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._titleTextBox.Name = "_titleTextBox";
			// 
			// _labelNookName
			// 
			resources.ApplyResources(this._labelNookName, "_labelNookName");
			this._labelNookName.Name = "_labelNookName";
			// 
			// _labelLeftTopTitle
			// 
			this._labelLeftTopTitle.BackColor = System.Drawing.SystemColors.ControlDark;
			resources.ApplyResources(this._labelLeftTopTitle, "_labelLeftTopTitle");
			this._labelLeftTopTitle.ForeColor = System.Drawing.Color.White;
			this._labelLeftTopTitle.Name = "_labelLeftTopTitle";
			// 
			// _leftBottomPanel
			// 
			this._leftBottomPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._leftBottomPanel.Controls.Add(this._toolboxTreeView);
			this._leftBottomPanel.Controls.Add(this._labelLeftBottomTitle);
			resources.ApplyResources(this._leftBottomPanel, "_leftBottomPanel");
			this._leftBottomPanel.Name = "_leftBottomPanel";
			// 
			// _toolboxTreeView
			// 
			this._toolboxTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this._toolboxTreeView, "_toolboxTreeView");
			this._toolboxTreeView.ImageList = this._toolboxImageList;
			this._toolboxTreeView.Name = "_toolboxTreeView";
			this._toolboxTreeView.MouseMove += new System.Windows.Forms.MouseEventHandler(this._toolboxTreeView_MouseMove);
			this._toolboxTreeView.MouseLeave += new System.EventHandler(this._toolboxTreeView_MouseLeave);
			this._toolboxTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this._toolboxTreeView_MouseDown);
			// 
			// _toolboxImageList
			// 
			this._toolboxImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this._toolboxImageList, "_toolboxImageList");
			this._toolboxImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _labelLeftBottomTitle
			// 
			this._labelLeftBottomTitle.BackColor = System.Drawing.SystemColors.ControlDark;
			resources.ApplyResources(this._labelLeftBottomTitle, "_labelLeftBottomTitle");
			this._labelLeftBottomTitle.ForeColor = System.Drawing.Color.White;
			this._labelLeftBottomTitle.Name = "_labelLeftBottomTitle";
			// 
			// _rightPanel
			// 
			this._rightPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._rightPanel.Controls.Add(this._rightBodyPanel);
			this._rightPanel.Controls.Add(this._lableRightTitle);
			resources.ApplyResources(this._rightPanel, "_rightPanel");
			this._rightPanel.Name = "_rightPanel";
			// 
			// _rightBodyPanel
			// 
			this._rightBodyPanel.Controls.Add(this._scrollingPanel);
			resources.ApplyResources(this._rightBodyPanel, "_rightBodyPanel");
			this._rightBodyPanel.Name = "_rightBodyPanel";
			// 
			// _scrollingPanel
			// 
			resources.ApplyResources(this._scrollingPanel, "_scrollingPanel");
			this._scrollingPanel.BackColor = System.Drawing.Color.White;
			this._scrollingPanel.Controls.Add(this._nookDesigner);
			this._scrollingPanel.Name = "_scrollingPanel";
			this._scrollingPanel.Resize += new System.EventHandler(this._scrollingPanel_Resize);
			// 
			// _nookDesigner
			// 
			this._nookDesigner.AllowDrop = true;
			resources.ApplyResources(this._nookDesigner, "_nookDesigner");
			this._nookDesigner.MinimumSize = new System.Drawing.Size(100, 100);
			this._nookDesigner.Name = "_nookDesigner";
			this._nookDesigner.DragDrop += new System.Windows.Forms.DragEventHandler(this._nookDesigner_DragDrop);
			this._nookDesigner.DragEnter += new System.Windows.Forms.DragEventHandler(this._nookDesigner_DragEnter);
			// 
			// _lableRightTitle
			// 
			this._lableRightTitle.BackColor = System.Drawing.SystemColors.ControlDark;
			resources.ApplyResources(this._lableRightTitle, "_lableRightTitle");
			this._lableRightTitle.ForeColor = System.Drawing.Color.White;
			this._lableRightTitle.Name = "_lableRightTitle";
			// 
			// _toolStrip1
			// 
			resources.ApplyResources(this._toolStrip1, "_toolStrip1");
			this._toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._saveButton,
            this._cancelButton,
            this._toolStripSeparator1,
            this._restoreDefaultsButton});
			this._toolStrip1.Name = "_toolStrip1";
			// 
			// _saveButton
			// 
			resources.ApplyResources(this._saveButton, "_saveButton");
			this._saveButton.Name = "_saveButton";
			this._saveButton.Click += new System.EventHandler(this._saveButton_Click);
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
			// 
			// _toolStripSeparator1
			// 
			this._toolStripSeparator1.Name = "_toolStripSeparator1";
			resources.ApplyResources(this._toolStripSeparator1, "_toolStripSeparator1");
			// 
			// _restoreDefaultsButton
			// 
			resources.ApplyResources(this._restoreDefaultsButton, "_restoreDefaultsButton");
			this._restoreDefaultsButton.Name = "_restoreDefaultsButton";
			this._restoreDefaultsButton.Click += new System.EventHandler(this._restoreDefaultsButton_Click);
			// 
			// NookDesignerForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._toolStripContainer1);
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.Name = "NookDesignerForm";
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NookDesignerForm_FormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.NookDesignerForm_KeyDown);
			this._toolStripContainer1.ContentPanel.ResumeLayout(false);
			this._toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this._toolStripContainer1.TopToolStripPanel.PerformLayout();
			this._toolStripContainer1.ResumeLayout(false);
			this._toolStripContainer1.PerformLayout();
			this._leftRightSplitContainer.Panel1.ResumeLayout(false);
			this._leftRightSplitContainer.Panel2.ResumeLayout(false);
			this._leftRightSplitContainer.ResumeLayout(false);
			this._leftTopBottomSplitContainer.Panel1.ResumeLayout(false);
			this._leftTopBottomSplitContainer.Panel2.ResumeLayout(false);
			this._leftTopBottomSplitContainer.ResumeLayout(false);
			this._leftTopPanel.ResumeLayout(false);
			this._leftTopBodyPanel.ResumeLayout(false);
			this._leftTopBodyPanel.PerformLayout();
			this._leftBottomPanel.ResumeLayout(false);
			this._rightPanel.ResumeLayout(false);
			this._rightBodyPanel.ResumeLayout(false);
			this._scrollingPanel.ResumeLayout(false);
			this._toolStrip1.ResumeLayout(false);
			this._toolStrip1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		public Nook Nook
		{
			set 
			{
				_nookDesigner.Nook = value;
				if (_nookDesigner.Nook != null)
				{
					// Now initialize the rest of the controls with this nook details
					PopulateNookDetails();
					_backupNookXml = value.ToString();
					_isDashboardDirty = value.Owner.IsDirty;
				}
			}
			get { return _nookDesigner.Nook; }
		}

		public NookDesignerForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Icon = DraveLin.Properties.Resources.AppLogo;
			this._nookDesigner.Top = 0;
			this._nookDesigner.Left = 0;
			_nookDesigner.Size = _nookDesigner.Parent.Size;

			/// Populate the toolbox tree with available components.
			PopulateToolbox();
			this.DialogResult = DialogResult.None;
		}

		private void PopulateNookDetails()
		{
			Nook nook = _nookDesigner.Nook;
			_titleTextBox.Text = nook.Title;
			_descriptionTextBox.Text = nook.Description;

			// We need to load each of the properties into an appropriate property user control for display
			_borderStyleProperty = new ComponentDropDownProperty(Properties.Resources.NookPropertiesBorderStyleLabel, Properties.Resources.NookPropertiesBorderStyleToolTip,
				nook.NookBorderStyle2String(nook.DefaultBorderStyle), nook.NookBorderStyle2String(nook.BorderStyle), nook.BorderStyleOptions);
			_iconProperty = new ComponentImageProperty(Properties.Resources.NookPropertiesIconLabel, Properties.Resources.NookPropertiesIconToolTip,
				nook.DefaultIcon, nook.IconFileName);
			_headerFontProperty = new ComponentFontProperty(Properties.Resources.NookPropertiesHeaderFontLabel, Properties.Resources.NookPropertiesHeaderFontToolTip,
				nook.DefaultHeaderFont, nook.HeaderFont);
			_headerForegroundColorProperty = new ComponentColorProperty(Properties.Resources.NookPropertiesHeaderForegroundColorLabel, Properties.Resources.NookPropertiesHeaderForegroundColorToolTip,
				nook.DefaultHeaderForegroundColor, nook.HeaderForegroundColor);
			_headerBackgroundColorProperty = new ComponentColorProperty(Properties.Resources.NookPropertiesHeaderBackgroundColorLabel, Properties.Resources.NookPropertiesHeaderBackgroundColorToolTip,
				nook.DefaultHeaderBackgroundColor, nook.HeaderBackgroundColor);
			_bodyFontProperty = new ComponentFontProperty(Properties.Resources.NookPropertiesBodyFontLabel, Properties.Resources.NookPropertiesBodyFontToolTip,
				nook.DefaultBodyFont, nook.BodyFont);
			_bodyForegroundColorProperty = new ComponentColorProperty(Properties.Resources.NookPropertiesBodyForegroundColorLabel, Properties.Resources.NookPropertiesBodyForegroundColorToolTip,
				nook.DefaultBodyForegroundColor, nook.BodyForegroundColor);
			_bodyBackgroundColorProperty = new ComponentColorProperty(Properties.Resources.NookPropertiesBodyBackgroundColorLabel, Properties.Resources.NookPropertiesBodyBackgroundColorToolTip,
				 nook.DefaultBodyBackgroundColor, nook.BodyBackgroundColor);
			_footerForegroundColorProperty = new ComponentColorProperty(Properties.Resources.NookPropertiesFooterForegroundColorLabel, Properties.Resources.NookPropertiesFooterForegroundColorToolTip,
				 nook.DefaultFooterForegroundColor, nook.FooterForegroundColor);
			_footerBackgroundColorProperty = new ComponentColorProperty(Properties.Resources.NookPropertiesFooterBackgroundColorLabel, Properties.Resources.NookPropertiesFooterBackgroundColorToolTip,
				 nook.DefaultFooterBackgroundColor, nook.FooterBackgroundColor);
			_mininumRefreshPeriodProperty = new ComponentMaskedTextProperty(Properties.Resources.NookPropertiesRefreshLabel, Properties.Resources.NookPropertiesRefreshTooltip,
				"2", nook.MinimumRefreshPeriod.ToString(), Properties.Resources.NookPropertiesRefreshRegex, Properties.Resources.NookPropertiesRefreshRegexHelp, Properties.Resources.NookPropertiesRefreshMask);

			ComponentProperty[] properties = 
				new ComponentProperty[] {  
				_borderStyleProperty,
				this._iconProperty,
				this._headerFontProperty, 
				this._headerForegroundColorProperty, 
				this._headerBackgroundColorProperty,
				this._bodyFontProperty,
				this._bodyForegroundColorProperty,
				this._bodyBackgroundColorProperty,
				this._footerForegroundColorProperty,
				this._footerBackgroundColorProperty,
				this._mininumRefreshPeriodProperty
			};

			// Now iterate through properites building the appropriate controls
			int baseY = 1;

			foreach (ComponentProperty property in properties)
			{
				ComponentPropertyControl propertyControl;
				// Ask the component for it's componentProperties
				if (property is ComponentColorProperty)
				{
					propertyControl = new ComponentColorPropertyControl((ComponentColorProperty)property, _toolTip1);
				}
				else if (property is ComponentImageProperty)
				{
					propertyControl = new ComponentImagePropertyControl((ComponentImageProperty)property, _toolTip1);
				}
				else if (property is ComponentTextProperty)
				{
					propertyControl = new ComponentTextPropertyControl((ComponentTextProperty)property, _toolTip1);
				}
			   else if (property is ComponentMaskedTextProperty)
			   {
				   propertyControl = new ComponentMaskedTextPropertyControl((ComponentMaskedTextProperty)property, _toolTip1);
			   }
				else if (property is ComponentFontProperty)
				{
				   propertyControl = new ComponentFontPropertyControl((ComponentFontProperty)property, _toolTip1);
				}
			   else if (property is ComponentDropDownProperty)
			   {
				   propertyControl = new ComponentDropDownPropertyControl((ComponentDropDownProperty)property, _toolTip1);
			   }
				else
				{
					throw new ArgumentOutOfRangeException("settings", "Unsupported type: " + property.GetType().ToString());
				}

				propertyControl.Top = baseY;
				propertyControl.Left = 0;
				propertyControl.Width = 275;
				propertyControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				propertyControl.MinimumSize = new Size(275, 0);
				this._settingsPanel.Controls.Add(propertyControl);
				// Next control at next vertical pos.
				baseY += propertyControl.Height + 2;
			}
		}

		private void _saveButton_Click(object sender, System.EventArgs e)
		{
			// Capture settings from user controls on the left hand side, checking for errors
			try
			{
				foreach (Control control in this._settingsPanel.Controls)
				{
					if (control is ComponentTextPropertyControl)
					{
						((ComponentTextPropertyControl)control).AssignValue();
					}
				   else if (control is ComponentMaskedTextPropertyControl)
				   {
					   ((ComponentMaskedTextPropertyControl)control).AssignValue();
				   }
				}

				if (string.IsNullOrEmpty(this._titleTextBox.Text))
				{
					this._titleTextBox.Text = "Nook";
				}

				// RegEx to test for valid entry.
				Regex checkValue = new Regex(Properties.Resources.DashboardPropertiesTitleRegex);
				// Compare the User Entered Value to the test Pattern
				if (!checkValue.IsMatch(this._titleTextBox.Text))
				{
					this._titleTextBox.Focus();
					throw new Exception(Properties.Resources.DashboardPropertiesTitleRegexHelp);
				}

				// All good! 
				Nook nook = _nookDesigner.Nook;
				nook.Title = this._titleTextBox.Text;
				nook.Description = this._descriptionTextBox.Text;
				nook.IconFileName = this._iconProperty.Value;
				nook.BorderStyle = nook.String2NookBorderStyle(this._borderStyleProperty.Value);
				nook.HeaderFont = this._headerFontProperty.Value;
				nook.HeaderForegroundColor = this._headerForegroundColorProperty.Value;
				nook.HeaderBackgroundColor = this._headerBackgroundColorProperty.Value;
				nook.BodyFont = this._bodyFontProperty.Value;
				nook.BodyForegroundColor = this._bodyForegroundColorProperty.Value;
				nook.BodyBackgroundColor = this._bodyBackgroundColorProperty.Value;
				nook.FooterForegroundColor = this._footerForegroundColorProperty.Value;
				nook.FooterBackgroundColor = this._footerBackgroundColorProperty.Value;
				nook.MinimumRefreshPeriod = int.Parse(this._mininumRefreshPeriodProperty.Value);
				this.DialogResult = DialogResult.OK;

				// Everything is good so close the dialog.
				this.Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, DraveLin.Properties.Resources.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
		}

		#region Toolbox
		private void PopulateToolbox()
		{
			/// Add the toolbox icon to the image list
			_toolboxImageList.Images.Add("toolboxIcon", DraveLin.Properties.Resources.ToolboxIcon);
			int iIndex = this._toolboxImageList.Images.IndexOfKey("toolboxIcon");

			// Create the root node
			TreeNode rootNode = new TreeNode(DraveLin.Properties.Resources.ToolboxNodeRootName, iIndex, iIndex);

			// Create the category nodes and add them to the root nodes.
			_toolboxImageList.Images.Add("toolboxViewersIcon", DraveLin.Properties.Resources.ToolboxViewersIcon);
			iIndex = this._toolboxImageList.Images.IndexOfKey("toolboxViewersIcon");
			TreeNode viewersNode = new TreeNode(DraveLin.Properties.Resources.ToolboxNodeViewersName, iIndex, iIndex);
			rootNode.Nodes.Add(viewersNode);

			_toolboxImageList.Images.Add("toolboxProcessorsIcon", DraveLin.Properties.Resources.ToolboxProcessorsIcon);
			iIndex = this._toolboxImageList.Images.IndexOfKey("toolboxProcessorsIcon");
			TreeNode processorsNode = new TreeNode(DraveLin.Properties.Resources.ToolboxNodeProcessorsName, iIndex, iIndex);
			rootNode.Nodes.Add(processorsNode);

			_toolboxImageList.Images.Add("toolboxReadersIcon", DraveLin.Properties.Resources.ToolboxReadersIcon);
			iIndex = this._toolboxImageList.Images.IndexOfKey("toolboxReadersIcon");
			TreeNode readersNode = new TreeNode(DraveLin.Properties.Resources.ToolboxNodeReadersName, iIndex, iIndex);
			rootNode.Nodes.Add(readersNode);

			// Now populate the child nodes with components
			foreach (Type type in DraveLin.Common.FeedComponent.EnumerateFeedComponents())
			{
				FeedComponentDesignerProperties properties = new FeedComponentDesignerProperties(type);
				TreeNode componentNode = this.CreateTreeNode(properties);
				if (properties.IsReader)
				{
					readersNode.Nodes.Add(componentNode);
				}
				else if (properties.IsViewer)
				{
					viewersNode.Nodes.Add(componentNode);
				}
				else
				{
					processorsNode.Nodes.Add(componentNode);
				}
			}

			// Every designer gets a connector.
			{
				FeedComponentDesignerProperties properties = new FeedComponentDesignerProperties(typeof(Connector));
				TreeNode componentNode = this.CreateTreeNode(properties);
				processorsNode.Nodes.Add(componentNode);
			}

			this._toolboxTreeView.Nodes.Clear();
			this._toolboxTreeView.Nodes.Add(rootNode);

			this._toolboxTreeView.ExpandAll();

		}

		private TreeNode CreateTreeNode(FeedComponentDesignerProperties componentProperties)
		{
			TreeNode result = new TreeNode(componentProperties.Name);
			if (componentProperties.Icon != null)
			{
				this._toolboxImageList.Images.Add(componentProperties.Name, componentProperties.Icon);
				result.ImageKey = componentProperties.Name;
				result.SelectedImageKey = componentProperties.Name;
			}
			result.Tag = componentProperties;
			return result;
		}

		#endregion

		private void _scrollingPanel_Resize(object sender, System.EventArgs e)
		{
			// Ensure the NookDesigner is the max of it's container or our specified min size.  This will
			// ensure that designer takes up the available real estate and the contents are anchored 
			// top-left of the designer.
			if (this._nookDesigner.Width < this._scrollingPanel.Width)
			{
				this._nookDesigner.Width = this._scrollingPanel.Width;
			}

			if (this._nookDesigner.Height < this._scrollingPanel.Height)
			{
				this._nookDesigner.Height = this._scrollingPanel.Height;
			}
		}

		private object AddItemToDesigner(FeedComponentDesignerProperties item, Point location)
		{
			// If the item is a connector, we'll just create a default one in the center and let the user resize it.
			if (item.IsConnector)
			{
				/// Some default connector with some default size
				Connector newItem = new Connector(new Point(location.X + 16, location.Y + 16 + 64), new Point(location.X + 16, location.Y + 16));
				this.Nook.Connectors.Add(newItem);
				_nookDesigner.SelectedConnector = newItem;
				return newItem;
			}

			// Allow only a single view to be added to a nook.
			if (this._nookDesigner.Nook.ViewComponent != null && FeedView.IsFeedView(item.ItemType))
			{
				MessageBox.Show(Properties.Resources.ExceptionOnly1ViewAllowed, DraveLin.Properties.Resources.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}

			/// For any non connector we create and add to the nook then make it selected and set it's width & height.
			FeedComponent newComponent = (FeedComponent)Activator.CreateInstance(item.ItemType);
			newComponent.Location = location;
			this.Nook.Components.Add(newComponent);
			_nookDesigner.SelectedComponent = newComponent;
			return newComponent;
		}

		private void _nookDesigner_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(FeedComponentDesignerProperties)))
			{
				e.Effect = DragDropEffects.Copy;
			}
			else if (e.Data.GetDataPresent("UniformResourceLocator"))
			{
				e.Effect = DragDropEffects.Link;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void _nookDesigner_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			try
			{
				// When the item is dragged in, if it's a FeedComponent we just add to the designer.
				if (e.Data.GetDataPresent(typeof(FeedComponentDesignerProperties)))
				{
						AddItemToDesigner((FeedComponentDesignerProperties)e.Data.GetData(typeof(FeedComponentDesignerProperties)),
							this._nookDesigner.PointToClient(new Point(e.X - 16, e.Y - 16)));
				}
				// But if it's a URL, we have to add the RSS Reader first then set the URL.
				else if (e.Data.GetDataPresent("UniformResourceLocator"))
				{
					MemoryStream stream = (MemoryStream)e.Data.GetData("UniformResourceLocator", true);
					string url = Encoding.ASCII.GetString(stream.ToArray());
					if (url == null)
					{
						url = "";
					}
					else
					{
						url = url.Replace("\0", "").Trim();
					}
					// A bad link throws here, before a reader is added.
					Uri uri = new Uri(url);
					foreach (TreeNode node in this._toolboxTreeView.Nodes[0].Nodes[2].Nodes)
					{
						if (node.Text.StartsWith("RSS"))
						{
							object newItem = AddItemToDesigner((FeedComponentDesignerProperties)node.Tag, this._nookDesigner.PointToClient(new Point(e.X - 16, e.Y - 16)));
							((FeedReader)newItem).SetUrl(uri);
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				MivaniaTracer.WriteError(this.GetType(), "_textBox_DragDrop", "Exception {0}", ex.ToString());
			}
		}

		private void NookDesignerForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete && this._nookDesigner.ContainsFocus)
			{
				if (this._nookDesigner.SelectedComponent != null)
				{
					FeedComponent component = this._nookDesigner.SelectedComponent;
					this._nookDesigner.Nook.Components.Remove(component);
					component.Dispose();
				}
				if (this._nookDesigner.SelectedConnector != null)
				{
					Connector connector = this._nookDesigner.SelectedConnector;
					this._nookDesigner.Nook.Connectors.Remove(connector);
				}
			}
		}

		private void _cancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void _restoreDefaultsButton_Click(object sender, EventArgs e)
		{
			foreach (Control control in this._settingsPanel.Controls)
			{
				if (control is ComponentPropertyControl)
				{
					((ComponentPropertyControl)control).RestoreDefaults();
				}
			}
		}

		private void _toolboxTreeView_MouseDown(object sender, MouseEventArgs e)
		{
			TreeNode node = this._toolboxTreeView.GetNodeAt(e.Location);
			// To allow dragging, we must save the item dragged, and where from, since the drag source
			// won't tell us this, for some reason.
			if (node != null && node.Tag != null)
			{
				_dragItem = node.Tag;
				_dragFrom = e.Location;
			}
		}

		private void _toolboxTreeView_MouseLeave(object sender, EventArgs e)
		{
			// Safest to clear the item and drag location when drag leaves the source.
			_dragItem = null;
			_dragFrom = Point.Empty;
		}


		private void _toolboxTreeView_MouseMove(object sender, MouseEventArgs e)
		{
			// If the drag source has an item to drag, we have to test for a mouse movement that 
			// exceeds the system set movement threshold, horizontally or vertically, with the button held.
			if (_dragItem != null && e.Button == MouseButtons.Left)
			{
				if (Math.Abs(_dragFrom.X - e.X) > SystemInformation.DoubleClickSize.Width
					|| Math.Abs(_dragFrom.Y - e.Y) > SystemInformation.DoubleClickSize.Height)
				{
					// Finally, do the drag, cleared first so moves during the drag don't start another ...
					object item = _dragItem;
					_dragItem = null;
					this.DoDragDrop(item, DragDropEffects.Copy);
				}
			}
		}

		private object _dragItem;
		private Point _dragFrom;

	   private void NookDesignerForm_FormClosing(object sender, FormClosingEventArgs e)
	   {
		  if (DialogResult == DialogResult.Cancel)
		  {
			 // Ask the user if they want to throw away any changes ...  
			 if (MessageBox.Show("Discard all changes?", DraveLin.Properties.Resources.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			 {
				e.Cancel = true;
				return;
			 }
			 else
			 {
				// We changed our mind, best let the nook restore from the xml.
				using (RestoreNookForm restore = new RestoreNookForm(this._nookDesigner.Nook, _backupNookXml, _isDashboardDirty))
					restore.ShowDialog();
				e.Cancel = false;
				return;
			 }
		  }
		  else
		  {
			 e.Cancel = false;
		  }
	   }
	}
}
