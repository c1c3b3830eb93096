using System.Windows.Forms.Design;
using MelnoLia.CustomLookControls;
using System.Drawing.Design;
using System.Collections;
using System.Windows.Forms;

namespace MelnoLia.CustomLookControls
{
    /// <summary>
    /// Designer for custom buttons that filters the properties and events they expose.
    /// </summary>
    public class CustomLookButtonDesigner : ControlDesigner
    {
		public CustomLookButtonDesigner() : base()
		{
		}

        /// <summary>
        /// Modifies the set of properties the component exposes. cf the MSDN online help for details.
        /// </summary>
        /// <param name="Properties"></param>
        protected override void PostFilterProperties(IDictionary Properties)
        {
            base.PostFilterProperties(Properties);
            // The look comes from the button's own images, so the standard appearance goes.
            foreach (string name in new string[] { "BackColor", "BackgroundImage", "BackgroundImageLayout", "FlatStyle",
                "FlatAppearance", "UseVisualStyleBackColor" })
                Properties.Remove(name);
        }

        protected override void PostFilterEvents(IDictionary events)
        {
            base.PostFilterEvents(events);
            foreach (string name in new string[] { "BackColorChanged", "BackgroundImageChanged", "BackgroundImageLayoutChanged", "Paint" })
                events.Remove(name);
        }

		/// <summary>
		/// None removes the designer's move and resize handles, so the control cannot be dragged or
		/// sized on the design surface.
		/// </summary>
		public override SelectionRules SelectionRules
		{
			get
			{
				return SelectionRules.None;
			}
		}
	}
}
