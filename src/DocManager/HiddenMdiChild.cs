/*
 * A borderless, zero-size MDI child that stands in for a Content inside the dock manager's MDI
 * container form and carries the Content's menu and text. When this child is activated through
 * MDI, it shows its Content.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DraveLin.DocManager {
	internal class HiddenMdiChild : Form {

		private Content m_content;
		
		internal HiddenMdiChild(Content c) {
			if(c == null) {
				throw new ArgumentNullException();
			}

			// The dock manager's form must exist and be an MDI container; otherwise construction
			// fails with InvalidOperationException.
			Form form = (c.DockManager==null)?null:c.DockManager.FindForm();

			if(form != null && !form.IsMdiContainer) {
				form = null;
			}

			if(form == null) {
				throw new InvalidOperationException();
			}
			
			//Don't inherit the Icon
			m_content = c;
			Menu = c.Menu;
			FormBorderStyle = FormBorderStyle.None;
			Text = m_content.Text;
			Size = new Size(0,0);
			SetMdiParent(form);
		}

		protected override void Dispose(bool disposing) {
			if(disposing) {
				//Leave m_content to the DockManager 
				m_content = null;
				this.Menu = null;
			}
			base.Dispose (disposing);
		}

		public Content Content {
			get { return m_content; }
		}

		internal void SetMdiParent(Form mdiParent) {
			if(mdiParent == null) {
				throw new ArgumentNullException();
			}
			MdiParent = mdiParent;
			// Size is forced back to zero after Show, so the child takes no visible space in the
			// container.
			base.Show();
			Size = new Size(0,0);
		}

		protected override void WndProc(ref Message m)
		{
			// For WM_MDIACTIVATE, lParam is the window being activated, so this matches only when
			// this child gains activation.
			if(m.Msg == (int)Msgs.WM_MDIACTIVATE && m.HWnd == m.LParam)
			{
				this.Content.Show();
			}
			base.WndProc (ref m);
		}
	}
}
