using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelsaNex.Controls.Containers;
using PelsaNex.Classes.Util;

namespace PelsaNex.Controls.Forms
{
	/// <summary>Class emables better control over normal System.Windows.Form.
	/// Implements 'grip' types of bars to replace fixed bars, also gives a bit different
	/// appearance to the form instance.</summary>
	/// <remarks>This form is designed in way that it can thake place inside the Usc-ImageBox docking area
	/// as well as inside any OTHER control as parent control. Use this class for construction of non-modal
	/// tools which can be zoomed-out to 4x-5x the size of displayed image</remarks>
	public class FloatingToolForm : System.Windows.Forms.Form
	{
		/// <summary>Suspends the raising event</summary>
		private bool fSuspendMoveEvent = false;
		/// <summary>Holds value of the Docked property</summary>
		private bool fDocked;
		/// <summary>Holds value of the ToolFormContainer property</summary>
		private ToolFormContainer fToolFormContainer;
		/// <summary>Holds value of the AppWorkspaceToAnalyze property</summary>
		private System.Windows.Forms.Control fAppWorkspaceToAnalyze;
		/// <summary>Holds value of the FrameColor property</summary>
		private Color fFrameColor;
		/// <summary>Holds value of the ResizeEnabled property</summary>
		private bool fResizeEnabled;
		/// <summary>Cursor shown above the docking grip bar</summary>
		private static Cursor iDockCursor;
		/// <summary>Cursor shown above the form caption</summary>
		private static Cursor iMoveFormCursor;
		/// <summary>Holds value of the Enabled property</summary>
		protected bool fEnabled;
		/// <summary>
		/// iDragging is set while the form is moved by its caption or move grip; the other three
		/// are declared but only assigned their defaults in this class.
		/// </summary>
		private IntPtr iIntPtr;
		private bool iDragFullWindows;
		private bool iSystemParametersInfoSuccess;
		private bool iDragging;
		/// <summary>Indicates that the form is being resized with one of the sizing grips</summary>
		protected bool iResizing;
		/// <summary>Screen point of the mouse at the last move or resize step</summary>
		private Point iDragStart;

		/// <summary>Constructor</summary>
		public FloatingToolForm()
		{
			// The static constructor has already loaded the cursors before this runs.
			InitializeComponent();
		}

		/// <summary>Loads the cursors used above the grip bars</summary>
		static FloatingToolForm()
		{
			// Loaded once for all instances from the resources DockCursor.cur and MoveFormCursor.cur
			// found through FloatingToolFormResFinder.
			iDockCursor = new Cursor(typeof(FloatingToolFormResFinder), "DockCursor.cur");
			iMoveFormCursor = new Cursor(typeof(FloatingToolFormResFinder), "MoveFormCursor.cur");
		}

		/// <summary>Gets and sets teh value of SuspendMoveEvent, which suspends the raising of
		/// Move event</summary>
		public bool SuspendMoveEvent { get { return this.fSuspendMoveEvent; }
			// While true, OnMove does not call the base, so Move handlers are not raised.
			set { this.fSuspendMoveEvent = value; } }

		/// <summary>MSDN:
		/// <remarks>
		/// Raises the Move event.
		/// 
		/// The OnMove method also allows derived classes to handle the event without
		/// attaching a delegate. This is the preferred technique for handling the event
		/// in a derived class. When overriding OnMove in a derived class, be sure to
		/// call the base class's OnMove method so that registered delegates receive
		/// the event.
		/// </remarks>
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data</param>
		protected override void OnMove(EventArgs e)
		{
			// Returning early skips base.OnMove, so no Move event is raised.
			if (this.fSuspendMoveEvent == true)
				return;
			// **
			base.OnMove (e);
		}//end OnMove


		/// <summary>MSDN:
		/// <remarks>
		/// Internal Windows. Messages (variable m) range, mouse down ranges and mouse move
		/// ranges are verified for input on services of the Progress Bar and arrow pictures
		/// button (services - movement, zoom-in and zoom-out)
		/// </remarks>
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// Without the custom cursors every message goes to the default handling.
			if(iDockCursor == null || iMoveFormCursor == null)
			{
				base.WndProc (ref m); return;
			}
			// **
			// tell Windows not to change cursor
			m.Result = IntPtr.Zero;
			// get mouse position
			Point mousePosition = Control.MousePosition;
			// check if it's in the client rectangle
			Rectangle rc = new Rectangle(
				this.PointToScreen(this.pbMove.Location),	// Move form bar
				this.pbMove.Size);
			// Also make same rectangle for the resizign grip bar of the form
			Rectangle rcResize = new Rectangle(
				this.PointToScreen(this.pbSizingGrip.Location),	// resizing grip of bar of the form
				this.pbSizingGrip.Size); // get size
			// The status grip sits inside pnlStatusBar, so its location is converted through that
			// panel rather than the form.
			Rectangle rcResizeStatusBar = new Rectangle(
				this.pnlStatusBar.PointToScreen(this.pnlStatusSizingGrip.Location),	// resizing grip of bar of the form
				this.pnlStatusSizingGrip.Size); // get size
			// defines rectangle of lblFormCaption in the window
			Rectangle rcLblCaption = new Rectangle(this.PointToScreen(this.lblFormCaption.Location),
				this.lblFormCaption.Size);
			// Actual action on the Mouse Move event
			if(m.Msg == Conversions.WM_MOUSEMOVE)
			{// ** WM MOUSE MOVE **
                // The hit areas are shrunk by fractions of the cursor size, so the custom cursor
                // appears only well inside the grip bar and not at its edges.
                if (mousePosition.X < (rc.Right - (iDockCursor.Size.Width * 0.25F)) &&
                    mousePosition.X > (rc.Left + (iDockCursor.Size.Width * 0.25F)) &&
                    mousePosition.Y < (rc.Bottom - (iDockCursor.Size.Height * 0.75F)) &&
                    mousePosition.Y > (rc.Top + (iDockCursor.Size.Height * 0.25F)))
                {
                    // On docking grip bar, change the cursor
                    Cursor.Current = iDockCursor;
                }
				else
	               if(
						mousePosition.X < (rcResize.Right - (iDockCursor.Size.Width*0.15F) )&&
						mousePosition.X > (rcResize.Left + (iDockCursor.Size.Width*0.15F)) &&
						mousePosition.Y < (rcResize.Bottom - (iDockCursor.Size.Height*0.15F) ) &&
						mousePosition.Y > (rcResize.Top + (iDockCursor.Size.Height*0.25F) )||
						mousePosition.X < (rcResizeStatusBar.Right - (iDockCursor.Size.Width*0.15F) )&&
						mousePosition.X > (rcResizeStatusBar.Left + (iDockCursor.Size.Width*0.25F)) &&
						mousePosition.Y < (rcResizeStatusBar.Bottom - (iDockCursor.Size.Height*0.15F) ) &&
						mousePosition.Y > (rcResizeStatusBar.Top + (iDockCursor.Size.Height*0.15F) )
						) // **
						
               {
	                // On resizing grip bar, change the cursor to standard --- this must work as Windows.Form
		            Cursor =Cursors.Default;
                    // On the resize grip the base handling runs, so the grip's own SizeNWSE cursor
                    // and normal sizing behaviour apply.
                    m.Result = (IntPtr)1;
                    base.WndProc(ref m);
	                // **
               }
				else
	       			if(mousePosition.X < (rcLblCaption.Right - (iDockCursor.Size.Width*0.15F) )&&
						mousePosition.X > (rcLblCaption.Left + (iDockCursor.Size.Width*0.15F)) &&
						mousePosition.Y < (rcLblCaption.Bottom - (iDockCursor.Size.Height*0.75F) ) &&
			   			mousePosition.Y > (rcLblCaption.Top + (iDockCursor.Size.Height*0.15F) ))
                {
                    // On Form caption bar, change the cursor 
                    Cursor.Current = iMoveFormCursor;
                }
                else
                {
                    // **
                    // apply default-windows cursor
                    Cursor.Current = Cursors.Default;
                    // Windows now changes the Cursor to default Windows.Cursors.
                    m.Result = (IntPtr)1;
                    // Outside all grips, the base handles the message as usual.
                    base.WndProc(ref m);
                }
		
			}
			else
			{// ** NON WM MOUSE MOVE **
				// call base so the cursor is changed by Windows.
				base.WndProc (ref m);
			}
		}//end WndProc


		/// <summary>MSDN:
		/// <remarks>
		/// Raises the Paint event.
		/// 
		/// The OnPaint method also allows derived classes to handle the event without
		/// attaching a delegate. This is the preferred technique for handling the event
		/// in a derived class. When overriding OnPaint in a derived class, be sure to
		/// call the base class's OnPaint method so that registered delegates receive
		/// the event.
		/// </remarks>
		/// </summary>
		/// <param name="e">A PaintEventArgs that contains the event data.</param>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			// Convert alpha-color into real color (=without alpha value); color is being
			// called with .ToArgb() as we need RGB picture to be colored - so use Pen with
			// real color(alpha canceled color values).
			// Changes color of the border accorren to this.fFrameColor member
			SolidBrush frameBrush = new SolidBrush(Color.FromArgb (this.fFrameColor.ToArgb () ));
			e.Graphics.FillRectangle (frameBrush,
				0,0,this.Size.Width * 4, this.Size.Height*4);
			// The first fill covers four times the size for drawing beyond the client area; this
			// second fill paints the client area with the opaque frame colour.
			e.Graphics.FillRectangle (frameBrush,
				0,0,this.Size.Width, this.Size.Height);
			// Following two calls - first method draws custom border line, second method
			// will call the OnPaintBorders if it's overriden
			e.Graphics.DrawRectangle (Pens.White, 0, 0,this.Size.Width,this.Size.Height);
			// ToArgb and FromArgb keep the frame colour's alpha, and the pen width is twice the
			// grip width, for example 32 with the 16 pixel grip.
			Pen p = new Pen(Color.FromArgb(this.fFrameColor.ToArgb()),pbSizingGrip.Size.Width*2);
			this.OnPaintBorders(p, e.Graphics);
			p.Dispose();
			frameBrush.Dispose();
		}// ** end of OnPaint


		/// <summary>MSD:
		/// <remarks>
		/// Raises the Resize event.
		/// 
		/// The OnResize method also allows derived classes to handle the event without
		/// attaching a delegate. This is the preferred technique for handling the event
		/// in a derived class. When overriding OnResize in a derived class, be sure to
		/// call the base class's OnResize method so that registered delegates receive
		/// the event.
		/// </remarks>
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnResize(EventArgs e)
		{
            // 
            // update region
            UpdateRegion();
            // Keeps the status bar on the bottom edge; its anchor is only Left and Right, so
            // layout alone would not move it.
            this.pnlStatusBar.Top = this.Height - pnlStatusBar.Height;
            // Calling of the base did invoke FormMain.OnToolformResize handler
            base.OnResize(e);
		}//end OnResize
		

		/// <summary>
		/// MSDN: Gets and sets whether the tool form is docked or not. Takes effect
		/// only during modal display of the od
		/// </summary>
		public bool Docked 
		{ 
			// Only stored and used to repaint; Pin checks it to align the top edge.
			get {return this.fDocked;} 
			set 
            { 
                this.fDocked = value;
                this.Invalidate();
            }
		}

		/// <summary>
		/// MSDN: Gets or sets the tool form container. Use container to manage various
		/// behaior differences, like docking capability, captions etc.
		/// </summary>
		public ToolFormContainer ToolFormContainer { get{return this.fToolFormContainer;}
			// Stored only; nothing in this class reads it.
			set{this.fToolFormContainer = value;} }

		/// <summary>MSDN: Gets or sets the workspace-applying from which the tool form is called</summary>
		public System.Windows.Forms.Control AppWorkspaceToAnalyze { get{
		   	// Stored only; nothing in this class reads it.
		   	return this.fAppWorkspaceToAnalyze;	}   
         	set
         	{
         		this.fAppWorkspaceToAnalyze =value;
         	}    
		} // ** end AppWorkspaceToAnalyze property


		/// <summary>MSDN:
		/// <remarks>
		/// Occurs when the Mouse is down
		/// This event handler is added via form designer
		/// </remarks>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FloatingToolForm_MouseDown(object sender, MouseEventArgs e)
		{
			// Any click on the form body or move grip moves focus to this form.
			this.Focus ();
		}// ** end of event handler FloatingToolForm_MouseDown


		/// <summary>MSDN:
		/// <remarks>
		/// Occurs when the Mouse is down
		/// </remarks>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pbMove_MouseDown(object sender, MouseEventArgs e)
		{
			// forward mouse down, store 'this'
			FloatingToolForm_MouseDown (sender, e);
			this.iDragging = e.Button == MouseButtons.Left;
			this.iDragStart = Control.MousePosition;
		}// ** end pbMove_MouseDown

		/// <summary>Moves or resizes the form by the mouse step while a grip is held</summary>
		private void Grip_MouseMove(object sender, MouseEventArgs e)
		{
			if (!this.iDragging && !this.iResizing)
				return;
			Point p = Control.MousePosition;
			Size step = new Size(p.X - this.iDragStart.X, p.Y - this.iDragStart.Y);
			this.iDragStart = p;
			if (this.iDragging)
				this.Location += step;
			else
				this.Size = new Size(Math.Max(this.Width + step.Width, 2 * this.pbSizingGrip.Width),
					Math.Max(this.Height + step.Height, this.pnlMove.Height + this.pnlStatusBar.Height));
		}

		private void Grip_MouseUp(object sender, MouseEventArgs e)
		{
			this.iDragging = false;
			this.iResizing = false;
		}

		/// <summary>MSDN:
		/// <remarks>
		/// Occurs when Mouse enters the control. This method just calls virtual function
		/// OnMouseEnter, which then does all actual work.
		/// </remarks>
	/// </summary>
		private void lblFormCaption_MouseEnter(object sender, EventArgs e)
		{
			// Sent to the virtual method so that derived forms, such as the folding form, can
			// unfold on caption hover.
			OnlblFormCaption_MouseEnter(e);	
		}// ** end of lblFormCaption_MouseEnter


        // Forwarders for the ResizeGrip event handlers
        private void pbSizingGrip_MouseDown(object sender, MouseEventArgs e)
        {
            // Set by either sizing grip while resizing is enabled, cleared on mouse up.
            this.iResizing = this.fResizeEnabled && e.Button == MouseButtons.Left;
            this.iDragStart = Control.MousePosition;
        }

        private void pnlStatusSizingGrip_MouseDown(object sender, MouseEventArgs e)
        {
            pbSizingGrip_MouseDown(sender, e);
        }

		/// <summary>Gets and sets caption for the tool form</summary>
		public string Caption{get{return this.lblFormCaption.Text;} set{this.lblFormCaption.Text=value;} }

        /// <summary>Gets and sets the frame color which is dawn around the FloatingToolForm</summary>
        public Color FrameColor
        {
            get { return this.fFrameColor; }
            set
            {
                // Invalidate repaints the frame fill with the new colour.
                this.fFrameColor = value;
                this.Invalidate();
            }
        }

		/// <summary>
		/// MSDN: Enables - disables resizing of the form. Default value is that
		/// resizing of the form is not enabled (false).
		/// </summary>
		public bool ResizeEnabled { get {return this.fResizeEnabled;} set {this.fResizeEnabled=value;} }
	
		// ** PRIVATE INTERFACE FORWARDERS FOR TOOL FORM USER CONTROL **
		#region private INTERNAL INTERFACE FORWARDERS FOR GRIPBARS AND FORM

		/// <summary>Create's region</summary>
		private void UpdateRegion()
		{
		}//end UpdateRegion()


		/// <summary>MSDN:
		/// <remarks>
		/// Draws the borders around the bar
		/// </remarks>
      /// </summary>
      /// <param name="framePen"></param>
      /// <param name="gr"></param>
		protected virtual void OnPaintBorders(Pen framePen, Graphics gr)
      {
      }//end OnPaintBorders


		/// <summary>Gets and sets whether form and underlying tools are enabled or not</summary>
		public new bool Enabled { get { return this.fEnabled; } set { this.fEnabled = value; } }

		/// <summary>Hide status bar</summary>
		protected virtual void HideStatusBar ()
		{
            // Fold shows the status bar again, since the folded form is the height of that bar.
            this.pnlStatusBar.Visible = false;
		}//end HideStatusBar


		/// <summary>Shows the statusbar</summary>
		protected virtual void ShowStatusBar(){
            this.pnlStatusBar.Visible = true;
		}//endShowStatusbar()


		/// <summary>Indicates whether status bar is visible (true) or not (false)</summary>
		protected bool StatusBarVisible
		{
			// Reflects the panel's Visible, which is also false while the form itself is hidden.
			get{return this.pnlStatusBar.Visible;}
		}//end StatusBarVisible

		/// <summary>Disables window redrawing</summary>
		protected virtual void DisableWindowRedrawing(){}//end DisableWindowRedrawing

		/// <summary>Sets back original window redrawing</summary>
		protected virtual void SetBackOriginalWindowRedrawing(){}//end SetBackOriginalWindowRedrawing
		#endregion private INTERNAL INTERFACE FORWARDERS FOR GRIPBARS AND FORM


        #region private MEMBERS FORWARDING TOWARDS THE TOOLFORMCONTAINER OBJECT
        /// <summary>Locates the instance of the ToolFormContainer within parent
        /// control and all it's children controls</summary>
        private Control LocateToolFormContainer(Control parent)
        {
            if (parent is ToolFormContainer)
                return parent;
            foreach (Control child in parent.Controls)
            {
                Control found = LocateToolFormContainer(child);
                if (found != null)
                    return found;
            }
            return null;
        }// ** end of method LocateToolFormContainer
        #endregion private MEMBERS FORWARDING TOWARDS THE TOOLFORMCONTAINER OBJECT


		#region protected VIRTUAL METHODS FORWARDING EVENT HANDLERS
		/// <summary>MSDN:
		/// <remarks>
		/// Occurs when mouse enters the control, that is when manipulates
		/// withthe form.
		/// </remarks>
		/// </summary>
		protected virtual void OnlblFormCaption_MouseEnter(EventArgs e)
		{
			// remove every window operation such as resizing even the
			// sizing grips
		}
		#endregion protected VIRTUAL METHODS FORWARDING EVENT HANDLERS

		#region Windows Form Designer generated code
		/// <summary>Required designer variable</summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Protected so that derived forms can resize the status bar and use it to fold.
		/// </summary>
		protected System.Windows.Forms.Panel pnlStatusBar;
		protected PelsaNex.Controls.Imaging.TransparentPictureBox pbSizingGrip;
		protected System.Windows.Forms.Panel pnlStatusSizingGrip;
		private PelsaNex.Controls.Imaging.TransparentPictureBox pbMove;
		protected System.Windows.Forms.Label lblFormCaption;
		private System.Windows.Forms.Panel pnlMove;

		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>Required method for Designer support - do not modify
		/// the contents of this method with the code editor.</summary>
		private void InitializeComponent()
		{
			this.pnlStatusBar = new System.Windows.Forms.Panel();
			this.pnlStatusSizingGrip = new System.Windows.Forms.Panel();
			this.pbSizingGrip = new PelsaNex.Controls.Imaging.TransparentPictureBox();
			this.pnlMove = new System.Windows.Forms.Panel();
			this.pbMove = new PelsaNex.Controls.Imaging.TransparentPictureBox();
			this.lblFormCaption = new System.Windows.Forms.Label();
			this.pnlStatusBar.SuspendLayout();
			this.pnlMove.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlStatusBar
			// 
			this.pnlStatusBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlStatusBar.Controls.Add(this.pnlStatusSizingGrip);
			this.pnlStatusBar.Location = new System.Drawing.Point(0, 184);
			this.pnlStatusBar.Name = "pnlStatusBar";
			this.pnlStatusBar.Size = new System.Drawing.Size(200, 16);
			this.pnlStatusBar.TabIndex = 0;
			// 
			// pnlStatusSizingGrip
			// 
			this.pnlStatusSizingGrip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlStatusSizingGrip.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
			this.pnlStatusSizingGrip.Location = new System.Drawing.Point(184, 0);
			this.pnlStatusSizingGrip.Name = "pnlStatusSizingGrip";
			this.pnlStatusSizingGrip.Size = new System.Drawing.Size(16, 16);
			this.pnlStatusSizingGrip.TabIndex = 0;
			this.pnlStatusSizingGrip.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlStatusSizingGrip_MouseDown);
			this.pnlStatusSizingGrip.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Grip_MouseMove);
			this.pnlStatusSizingGrip.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Grip_MouseUp);
			// 
			// pbSizingGrip
			// 
			this.pbSizingGrip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.pbSizingGrip.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
			this.pbSizingGrip.Location = new System.Drawing.Point(184, 168);
			this.pbSizingGrip.Name = "pbSizingGrip";
			this.pbSizingGrip.Size = new System.Drawing.Size(16, 16);
			this.pbSizingGrip.TabIndex = 1;
			this.pbSizingGrip.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbSizingGrip_MouseDown);
			this.pbSizingGrip.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Grip_MouseMove);
			this.pbSizingGrip.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Grip_MouseUp);
			// 
			// pnlMove
			// 
			this.pnlMove.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlMove.Controls.Add(this.pbMove);
			this.pnlMove.Controls.Add(this.lblFormCaption);
			this.pnlMove.Location = new System.Drawing.Point(0, 0);
			this.pnlMove.Name = "pnlMove";
			this.pnlMove.Size = new System.Drawing.Size(200, 16);
			this.pnlMove.TabIndex = 2;
			// 
			// pbMove
			// 
			this.pbMove.Location = new System.Drawing.Point(0, 0);
			this.pbMove.Name = "pbMove";
			this.pbMove.Size = new System.Drawing.Size(16, 16);
			this.pbMove.TabIndex = 0;
			this.pbMove.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbMove_MouseDown);
			this.pbMove.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Grip_MouseMove);
			this.pbMove.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Grip_MouseUp);
			// 
			// lblFormCaption
			// 
			this.lblFormCaption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblFormCaption.Location = new System.Drawing.Point(16, 0);
			this.lblFormCaption.Name = "lblFormCaption";
			this.lblFormCaption.Size = new System.Drawing.Size(168, 16);
			this.lblFormCaption.TabIndex = 1;
			this.lblFormCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblFormCaption.MouseEnter += new System.EventHandler(this.lblFormCaption_MouseEnter);
			this.lblFormCaption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbMove_MouseDown);
			this.lblFormCaption.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Grip_MouseMove);
			this.lblFormCaption.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Grip_MouseUp);
			// 
			// FloatingToolForm
			// 
			this.ClientSize = new System.Drawing.Size(200, 200);
			this.Controls.Add(this.pbSizingGrip);
			this.Controls.Add(this.pnlMove);
			this.Controls.Add(this.pnlStatusBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FloatingToolForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "FloatingToolForm";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FloatingToolForm_MouseDown);
			this.pnlStatusBar.ResumeLayout(false);
			this.pnlMove.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}


	/// <summary>Window that folds/unfolds itself</summary>
	public class FoldingFloatingToolForm : FloatingToolForm
	{
		/// <summary>Size of the window when unfolded</summary>
		private Size fUnfoldedSize;
		/// <summary>Indicates whether the window is unfolded</summary>
		private bool iUnfolded;
		/// <summary>Indicates whether the window is pinned</summary>
		private bool fPinned;
		/// <summary>Indicates whether unfolding is suspended</summary>
		private bool iSuspendUnfolding;

		/// <summary>Constructor</summary>
		public FoldingFloatingToolForm()
		{
			// Base constructor has already built the grips; this adds the thumbtack and timers on
			// top of them.
			InitializeComponent();
			// Starts unfolded, so the first Fold records the current size as the unfolded size.
			this.iUnfolded = true;
		}

		#region FOLD/UNFOLD EVENT
		/// <summary>MSDN:
		/// <remarks>
        /// Occurs after the FoldingFloatingToolForm container is folded; FoldingFloatingToolForm
        /// container is folded after the mouse pointer leaves the FlaotingWindow container (other
        /// type containers will handle this event other way).
		/// </remarks>
		/// </summary>
		public event EventHandler Folded;
        #endregion FOLD/UNFOLD EVENT


        #region PINNED/UNPINNED EVENT
        /// <summary>MSDN:
        /// <remarks>
        /// Occurs when pin window control is pinned. This means that window
        /// will not fold,
        /// </remarks>
        /// </summary>
        public event EventHandler WindowPinned;
        #endregion PINNED/UNPINNED EVENT

        #region WINDOW UNPINNED EVENT
        /// <summary>MSDN:
        /// <remarks>
        /// Occurs when pin window control is unpinned. This means that window
        /// will start to fold.
        /// </remarks>
        /// </summary>
        public event EventHandler WindowUnpinned;
        #endregion WINDOW PINNED/UNPINNED EVENT

        #region FOLD / UNFOLD FOLDINGTOOLWINDOW EVENT
        /// <summary>MSDN:
        /// <remarks>
        /// Occurs when the window is unfolded.
        /// </remarks>
        /// </summary>
        public event EventHandler Unfolded;
        #endregion FOLD / UNFOLD FOLDINGTOOLWINDOW EVENT


		#region EVENT HANDLERS

		/// <summary>MSDN:
		/// <remarks>
		/// Draws borders only when window is unfolded, draws only Y borders when
		/// window is pinned and normal borders when window is unpinned.
		/// </remarks>
		/// </summary>
		/// <param name="framePen">Pen used to draw borders picture</param>
		/// <param name="gr">Graphics in which the bitmap is drawn</param>
		protected override void OnPaintBorders(Pen framePen, Graphics gr)
		{
			// draw bottom border only
			if( this.iUnfolded == true && this.fPinned == false )
				gr.DrawLine(framePen, 0, this.Size.Height - 1, 
					Bounds.Right ,this.Size.Height-1);
		} // ** end of method OnPaintBorders


        /// <summary>MSDN:
        /// <remarks>
        /// Raises the MouseEnter event.
        /// 
        /// The OnMouseEnter method also allows derived classes to handle the event without
        /// attaching a delegate. This is the preferred technique for handling the event
        /// in a derived class. When overriding OnMouseEnter in a derived class, be sure
        /// to call the base class's OnMouseEnter method so that registered delegates
        /// receive the event.
        /// </remarks>
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnMouseEnter(EventArgs e)
		{
			// Hovering over the form unfolds it unless SuspendUnfolding is running.
			if (this.iSuspendUnfolding == false)
				this.Unfold ();
		} // ** end of OnMouseEnter


        /// <summary>MSDN:
        /// <remarks>
        /// Raises the Resize event.
        /// 
        /// The OnResize method also allows derived classes to handle the event without
        /// attaching a delegate. This is the preferred technique for handling the event
        /// in a derived class. When overriding OnResize in a derived class, be sure to
        /// call the base class's OnResize method so that registered delegates receive
        /// the event.
        /// </remarks>
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnResize(EventArgs e)
		{
			// update region
			base.OnResize (e);
		}


		/// <summary>
		/// Occurs when mouse clicks on the form caption
		/// label. When not fixed, unfold the form
		/// </summary>
		protected override void OnlblFormCaption_MouseEnter(EventArgs e)
		{
			// Caption hover unfolds the same way as hovering over the form.
			base.OnlblFormCaption_MouseEnter (e);
			if (this.iSuspendUnfolding == false)
				this.Unfold ();
		}



		/// <summary>
		/// Polls every 250 ms because MouseLeave is not reliable when the pointer leaves over child
		/// controls.
		/// </summary>
		private void tmrMouseLeaveChecker_Tick(object sender, EventArgs e)
		{
					// The area is a few pixels larger than the window on every side, so small
					// moves past the edge do not fold the form.
					Rectangle rcLargerThanWindow = new Rectangle(-4, -3, this.Width + 3 + 3, this.Height + 10);
			// Shall we fold?
			bool bFold=false;
			// Only an unpinned, unfolded window folds.
			if( this.Pinned == false && this.iUnfolded == true )
				bFold=true;
			// The pointer is converted to client coordinates before being tested against the
			// enlarged area.
			if( rcLargerThanWindow.Contains( this.PointToClient(Control.MousePosition)) == false
				&& bFold == true)
				Fold ();
		}// ** end tmrMouseLeaveChecker_Tick


		/// <summary>MSDN:
		/// <remarks>
		/// On thumbtack button click, the window is fixed
		/// in the sense: i.e., it is inablet to hide.
		/// </remarks>
		/// </summary>
		private void pbThumbtack_Click(object sender, EventArgs e)
		{
			if( this.fPinned == false )
				Pin ();
			else
				Unpin ();
		} // ** end of pbThumbtack_Click


        /// <summary>MSDN:
        /// <remarks>
        /// Gets a and sets value of the UnfoldedSize property. This value
        /// determines teh width of the container when the container is unfolded
        /// The height of the container can be set with the UnfoldedHeight property,
        /// but when not set it living as automatic, is set up automatically
        /// depending on the height of the image control displayed in the main form.
        /// </remarks>
        /// </summary>
		public Size UnfoldedSize
		{
			get{return this.fUnfoldedSize;}
			set{this.fUnfoldedSize=value;}
		} // ** end of UnfoldedWidth


		/// <summary>Begin with folding of the window</summary>
		public void Fold()
		{
			// Fold does nothing when already folded, so the event is raised only once per fold.
			if( this.iUnfolded == false)
				return; // the window is already folded        
			// Save the current size of the window as the unfolded size
			if( this.fUnfoldedSize.Width <1 || this.fUnfoldedSize.Height <1 )
				this.fUnfoldedSize = this.Size;
			// Set bounds of the window as same as the status bar (but without the text and x etc)
			this.tmrMouseLeaveChecker.Enabled = false;
			// The status bar is shown and measured because its height becomes the height of the
			// folded window.
			this.ShowStatusBar ();
			Rectangle rcStatusBar = new Rectangle(this.Location,
				this.pnlStatusBar.Bounds.Size);
			// Location and width are kept, only height shrinks.
			rcStatusBar.Width = this.Bounds.Width;
			rcStatusBar.Height = this.pnlStatusBar.Bounds.Height;
			// Setting Bounds here triggers OnResize, which moves the status bar to the new bottom
			// edge.
			this.Bounds = rcStatusBar;
			this.lblFormCaption.Visible = false;
            this.pbSizingGrip.Visible = false;
			// update properties
			this.iUnfolded=false;
            // raise the event
            if (this.Folded != null)
                this.Folded(this, new EventArgs());
		} // ** end of method FOld


		/// <summary>MSDN:
		/// <remarks>
		/// Unfolds the window to the UnfoldedSize and raises the Unfolded event.
		/// </remarks>
		/// </summary>
		public void Unfold()
		{
			// Unfold needs a size saved by an earlier Fold or set through UnfoldedSize; while it
			// is empty nothing happens.
			if(this.fUnfoldedSize.IsEmpty == true)
				return;
			// **
			if( iUnfolded == true)
				return; // the form is already unfolded
			// Set bounds of the window as same as the status bar (but without the text and x etc)
			this.tmrMouseLeaveChecker.Enabled = true;
			this.ShowStatusBar ();
			// The window grows back from its current location, where Fold left it or the user
			// moved it while folded.
			this.Bounds = new Rectangle(this.Location,this.fUnfoldedSize);
			this.lblFormCaption.Visible = true;
			this.pbSizingGrip.Visible = true;
			// Update properties
			this.iUnfolded=true;
            // Raise event
			if (this.Unfolded != null)
				this.Unfolded(this, new EventArgs());
		} // ** end of method Unfold


		/// <summary>Gets value of the fPinned member (true= pinned, false= unpinned)</summary>
		public bool Pinned{get{return this.fPinned;}}
		/// <summary>Object the tool window's parts lock while they change the page (the save thread's).</summary>
		public PelsaNex.Controls.Containers.FileNameSyncRootObj SynchronisationRootObject { get; set; }

		/// <summary>MSDN:
		/// <remarks>
		/// Pins the window. This means that window is fixed then (cannot fold), and
		/// it's height and width can be changed only by explicitly setting the Height
		/// and Width properties of the instance.
		/// </remarks>
		/// </summary>
		public void Pin()
		{
			// A second Pin does nothing and raises no event.
			if( this.fPinned )
				return; // do not pin when already pinned
			// **
			// pres pin, stop mouse checking timer
			this.tmrMouseLeaveChecker.Enabled = false;
			this.fPinned= true;
			// When docked the top edge moves to the status bar's screen Y.
			if( this.Docked == true )
			{
				// when docking, grrab outer border of the window
				Point statusBarOnScreen = this.PointToScreen(this.pnlStatusBar.Location);
				this.Top = statusBarOnScreen.Y;
			}
			// invalidate the window
			this.Invalidate();
			// Raise event
			if (this.WindowPinned != null)
				this.WindowPinned(this, new EventArgs());
		} // ** end of Pin method


		/// <summary>MSD:
		/// <remarks>
		/// Unpins window. This means that window can fold, and it can
		/// be called back to the unfolded state by moving the mouse into
		/// the window.
		/// </remarks>
		/// </summary>
		public void Unpin()
		{
			// A second Unpin does nothing and raises no event.
			if( this.fPinned == false )
				return; // do not do anything
			// **
			// presently unpin, start mouse checking timer
			this.tmrMouseLeaveChecker.Enabled = true;
			this.fPinned= false;
			// Refresh paints at once, so the bottom border drawn only when unpinned appears
			// straight away.
			this.Refresh(); // make sure we've repainted correct pic.
			// Raise event
			if (this.WindowUnpinned != null)
				this.WindowUnpinned(this, new EventArgs());
		} // ** end of method Unpin


		/// <summary>MSDN:
		/// <remarks>
		/// Suspends unfolding of the window; useful in situations when mouse must enter
		/// other control, and have the container container displayed during that time.
		/// 
		/// Parameter: milliseconds determines how many milliseconds mouse enter event
		/// will be suspended.
		/// </remarks>
		/// </summary>
		/// <param name="milliseconds"></param>
		public void SuspendUnfolding(int milliseconds)
		{
			// First call fold to minimize the window
			this.Fold ();
			// now suspend mouse-enter raising events with system counter
			this.tmrSuspendUnfolding.Interval = milliseconds;
			// The flag is set after Fold, so the pointer still over the form cannot unfold it
			// again right away.
			this.iSuspendUnfolding = true;
			this.tmrSuspendUnfolding.Enabled = true;
		} // ** end of method suspendUnolding


		/// <summary>
		/// One shot: the timer stops itself after the first tick.
		/// </summary>
		private void tmrSuspendUnfolding_Tick(object sender, EventArgs e)
		{
			this.iSuspendUnfolding = false;
			this.tmrSuspendUnfolding.Enabled =false;
		} // ** end
		#endregion EVENT HANDLERS

		#region Windows Form Designer generated code
		/// <summary>Required designer variable</summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Starts enabled with a 250 ms interval; Fold and Pin stop it, Unfold and Unpin start it.
		/// </summary>
		private System.Windows.Forms.Timer tmrMouseLeaveChecker;
		/// <summary>
		/// Clicking the thumbtack toggles between Pin and Unpin.
		/// </summary>
		private PelsaNex.Controls.Imaging.TransparentPictureBox pbThumbtack;
		private System.Windows.Forms.Timer tmrSuspendUnfolding;

		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>Required method for Designer support - do not modify
		/// the contents of this method with the code editor.</summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tmrMouseLeaveChecker = new System.Windows.Forms.Timer(this.components);
			this.pbThumbtack = new PelsaNex.Controls.Imaging.TransparentPictureBox();
			this.tmrSuspendUnfolding = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// tmrMouseLeaveChecker
			// 
			this.tmrMouseLeaveChecker.Enabled = true;
			this.tmrMouseLeaveChecker.Interval = 250;
			this.tmrMouseLeaveChecker.Tick += new System.EventHandler(this.tmrMouseLeaveChecker_Tick);
			// 
			// pbThumbtack
			// 
			this.pbThumbtack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pbThumbtack.Location = new System.Drawing.Point(184, 0);
			this.pbThumbtack.Name = "pbThumbtack";
			this.pbThumbtack.Size = new System.Drawing.Size(16, 16);
			this.pbThumbtack.TabIndex = 3;
			this.pbThumbtack.Click += new System.EventHandler(this.pbThumbtack_Click);
			// 
			// tmrSuspendUnfolding
			// 
			this.tmrSuspendUnfolding.Tick += new System.EventHandler(this.tmrSuspendUnfolding_Tick);
			// 
			// FoldingFloatingToolForm
			// 
			this.Controls.Add(this.pbThumbtack);
			this.pbThumbtack.BringToFront();
			this.Name = "FoldingFloatingToolForm";
			this.ResumeLayout(false);
		}
		#endregion
}
}
