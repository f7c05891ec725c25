/*
 * Base control for editing one ComponentProperty; RestoreDefaults does nothing unless overridden.
 */
using System.Windows.Forms;
using DraveLin.Common;

namespace DraveLin.DocComponents
{
    public class ComponentPropertyControl : UserControl
    {
        public virtual void RestoreDefaults()
        {
        }
    }
}
