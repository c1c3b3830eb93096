using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace PelsaNex.Controls.Containers
{
    /// <summary>Drops down the transparency track bar for TransparentPanel.Transparency; the panel shows each
    /// value while the bar moves, and the value chosen when the drop-down closes is returned.</summary>
    class TransparentPanelTransparencyEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            TransparentPanelTransparencyTrackBar tb = new TransparentPanelTransparencyTrackBar();
            tb.EditorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            tb.TransparentPanelInstance = context == null ? null : context.Instance as TransparentPanel;
            tb.Value = value == null ? 0 : (int)value;
            tb.ValueChanged += delegate { tb.TransparentPanelInstance.Transparency = tb.Value; };
            tb.EditorService.DropDownControl(tb);
            return tb.Value;
        }
    }
}
