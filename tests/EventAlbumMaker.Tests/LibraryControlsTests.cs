/*
 * Drives Windows Forms controls from the support libraries without a user, through their public
 * members or small subclasses that expose protected ones. It covers colour-keyed regions, a
 * skinned form's painting, hit tests and buttons, a picture box, a folding tool window, an
 * in-place list cell editor, a thumbnail bar's context menu, and a property editor. Where a
 * control reacts to clicks or mouse-ups, the test raises the protected handler by reflection.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MelnoLia.CustomLookControls;
using PelsaNex.Controls.Containers;
using PelsaNex.Controls.Lists.GlacialList;
using Xunit;

namespace EventAlbumMaker.Tests
{
    public class LibraryControlsTests
    {
        [Fact]
        public void RegionKeepsThePixelsOfAnotherColour()
        {
            using (Bitmap bmp = new Bitmap(10, 8))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Magenta);
                    g.FillRectangle(Brushes.Red, 2, 1, 5, 3);
                }
                // Pixels of the key colour become holes. The red rectangle covers x 2 to 6 and y 1
                // to 3, so the checks probe just inside and just outside each edge.
                Region region = Tools.CreateRegionFromBitmap(bmp, Color.Magenta);
                Assert.True(region.IsVisible(2, 1) && region.IsVisible(6, 3));
                Assert.False(region.IsVisible(1, 1) || region.IsVisible(7, 3) || region.IsVisible(4, 4) || region.IsVisible(0, 0));
                // Without a colour the fully transparent pixels are the holes.
                bmp.MakeTransparent(Color.Magenta);
                // After MakeTransparent the magenta pixels have alpha 0, so the region is made
                // from alpha and (9,7) falls outside it.
                region = Tools.CreateRegionFromBitmap(bmp);
                Assert.True(region.IsVisible(4, 2));
                Assert.False(region.IsVisible(9, 7));
            }
        }

        private static Bitmap Filled(int w, int h, Color c)
        {
            Bitmap b = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(b))
                g.Clear(c);
            return b;
        }

        /// <summary>
        /// Exposes the form's protected HitTest and OnPaintBackground so the test can query hits
        /// and capture what the frame paints.
        /// </summary>
        private class SkinnedForm : CustomLookForm
        {
            public HitResult Hit(int x, int y) { return HitTest(new Point(x, y)); }
            public Bitmap Look() { Bitmap b = new Bitmap(Width, Height); OnPaintBackground(new PaintEventArgs(Graphics.FromImage(b), ClientRectangle)); return b; }
        }

        [Fact]
        public void CustomLookFormPaintsItsFrameAndAnswersItsButtons()
        {
            // The form is 100x80 with a 20-pixel caption band and a 4x4 resize grip. The images
            // below draw the top-left corner, the top edge and the left edge.
            SkinnedForm form = new SkinnedForm { Size = new Size(100, 80), BackColor = Color.White, CaptionHeight = 20, ResizeGrip = new Size(4, 4) };
            Bitmap corner = Filled(8, 8, Color.Blue);
            // The transparent corner pixel is why the form's region leaves out (0,0).
            corner.SetPixel(0, 0, Color.Transparent);
            form.ImageTopLeft = corner;
            form.ImageTopFill = Filled(1, 20, Color.Green);
            form.ImageLeftFill = Filled(3, 1, Color.Yellow);
            Label caption = new Label(), maximize = new Label(), restore = new Label(), close = new Label();
            form.Controls.AddRange(new Control[] { caption, maximize, restore, close });
            form.CaptionControl = caption;
            form.MaximizeControl = maximize;
            form.RestoreControl = restore;
            form.CloseControl = close;
            form.Text = "Album";
            bool closed = false;
            form.FormClosed += (s, e) => closed = true;
            form.Show();
            Application.DoEvents();
            Assert.Equal("Album", caption.Text);
            Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
            Assert.True(maximize.Visible);
            Assert.False(restore.Visible);
            // (50,10) lies within the 20-pixel caption and (99,50) on the right edge. The centre
            // is neither.
            Assert.Equal(CustomLookForm.HitResult.Caption, form.Hit(50, 10));
            Assert.Equal(CustomLookForm.HitResult.SizeGrip, form.Hit(99, 50));
            Assert.Equal(CustomLookForm.HitResult.None, form.Hit(50, 50));
            using (Bitmap look = form.Look())
            {
                // Blue at (5,5) comes from the corner image, green at (50,5) from the top fill,
                // and yellow at (1,50) from the 3-pixel left fill. The centre shows BackColor.
                Assert.Equal(Color.Blue.ToArgb(), look.GetPixel(5, 5).ToArgb());
                Assert.Equal(Color.Green.ToArgb(), look.GetPixel(50, 5).ToArgb());
                Assert.Equal(Color.Yellow.ToArgb(), look.GetPixel(1, 50).ToArgb());
                Assert.Equal(Color.White.ToArgb(), look.GetPixel(50, 50).ToArgb());
            }
            Assert.False(form.Region.IsVisible(0, 0));
            Assert.True(form.Region.IsVisible(1, 0) && form.Region.IsVisible(99, 79));
            // On the stand-in the system commands change nothing and throw nothing.
            form.MinimizeWindow();
            form.MaximizeWindow();
            form.RestoreWindow();
            // Raises the close label's protected OnClick, which the form answers by closing
            // itself, so FormClosed sets closed.
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(close, new object[] { EventArgs.Empty });
            Assert.True(closed);
            // No key is held during the test, so Shift reads as up.
            Assert.False(CustomLookForm.IsKeyPressed(Keys.ShiftKey));
        }

        private class PictureBoxLook : PelsaNex.Controls.Imaging.TransparentPictureBox
        {
            /// <summary>
            /// Calls the protected OnPaint on a 20x20 bitmap, so the test sees what the box draws.
            /// </summary>
            public Bitmap Look() { Bitmap b = new Bitmap(20, 20); OnPaint(new PaintEventArgs(Graphics.FromImage(b), new Rectangle(0, 0, 20, 20))); return b; }
        }

        [Fact]
        public void TransparentPictureBoxInAutoSizeDrawsItsImage()
        {
            PictureBoxLook box = new PictureBoxLook { SizeMode = PelsaNex.Controls.Imaging.TransparentPictureBox.SizeModes.AutoSize, Image = Filled(10, 8, Color.Red) };
            using (Bitmap look = box.Look())
                Assert.Equal(Color.Red.ToArgb(), look.GetPixel(5, 4).ToArgb());
        }

        [Fact]
        public void FoldingToolWindowFoldsWhereItStands()
        {
            PelsaNex.Controls.Forms.FoldingFloatingToolForm form = new PelsaNex.Controls.Forms.FoldingFloatingToolForm { Location = new Point(300, 200) };
            form.Show();
            // Folding keeps the window's location and leaves it 200x16.
            form.Fold();
            Assert.Equal(new Rectangle(300, 200, 200, 16), form.Bounds);
            form.Close();
        }

        [Fact]
        public void ComboBoxEditsAGlacialListCell()
        {
            GlacialList list = new GlacialList();
            GLSubItem cell = new GLSubItem { Text = "JPG" };
            GLComboBox combo = new GLComboBox();
            combo.Items.AddRange(new object[] { "JPG", "PSD" });
            // StartEdit hosts the combo box inside the list and links it back through ListControl.
            list.StartEdit(combo, new GLItem(), cell);
            Assert.Same(list, combo.ListControl);
            Assert.True(list.Controls.Contains(combo));
            combo.Text = "PSD";
            // Ending with false discards the typed "PSD" and unlinks the combo box. Ending with
            // true writes the text into the cell and removes the editor from the list's controls.
            list.EndEdit(false);
            Assert.Equal("JPG", cell.Text);
            Assert.Null(combo.ListControl);
            list.StartEdit(combo, new GLItem(), cell);
            combo.Text = "PSD";
            list.EndEdit(true);
            Assert.Equal("PSD", cell.Text);
            Assert.True(list.Controls.Count == 0);
        }

        [Fact]
        public void PagesBarThumbnailMenuLoadsToTheWorkAreaAndPreviews()
        {
            PelsaNex.Controls.Imaging.ThumbnailBar bar = new PelsaNex.Controls.Imaging.ThumbnailBar { Width = 200, ThumbnailWidth = 56 };
            bar.ConnectToCore(null, 2);
            // The panel is found by its type name, and its context menu holds the items the user
            // would click.
            ContextMenuStrip menu = bar.Controls.Cast<Control>().First(c => c.GetType().Name == "iThumbnailPicturePanel").ContextMenuStrip;
            int loads = 0, previews = 0;
            bar.loadToWorkAreaClick += (s, e) => loads++;
            bar.PreviewClick += (s, e) => previews++;
            // Each menu item is found by its text and clicked once, so each event must fire
            // exactly once.
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Load to work area").PerformClick();
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Preview").PerformClick();
            Assert.Equal(new[] { 1, 1 }, new[] { loads, previews });
        }

        /// <summary>
        /// Acts as both the type-descriptor context and the drop-down service a property grid would
        /// give an editor. GetService hands back itself, DropDownControl chooses a value, and
        /// Closed counts CloseDropDown calls.
        /// </summary>
        private class PropertyGridDropDown : System.ComponentModel.ITypeDescriptorContext, System.Windows.Forms.Design.IWindowsFormsEditorService
        {
            public object Instance { get; set; }
            public int Choice, Closed;
            public System.ComponentModel.IContainer Container { get { return null; } }
            public System.ComponentModel.PropertyDescriptor PropertyDescriptor { get { return null; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            public object GetService(Type t) { return t == typeof(System.Windows.Forms.Design.IWindowsFormsEditorService) ? this : null; }
            public void CloseDropDown() { Closed++; }
            public DialogResult ShowDialog(Form f) { return DialogResult.None; }
            public void DropDownControl(Control c)
            {
                // The user drags the bar to the choice and lets go of it.
                TrackBar bar = c.Controls.OfType<TrackBar>().Single();
                // Sets the bar's value and raises its protected OnMouseUp by reflection, as if the
                // user released the mouse over the choice.
                bar.Value = Choice;
                typeof(Control).GetMethod("OnMouseUp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(bar, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
            }
        }

        [Fact]
        public void TransparencyEditorDropsDownTheTrackBarAndReturnsTheChosenValue()
        {
            TransparentPanel panel = new TransparentPanel();
            PropertyGridDropDown grid = new PropertyGridDropDown { Instance = panel, Choice = 40 };
            System.Drawing.Design.UITypeEditor editor = (System.Drawing.Design.UITypeEditor)System.ComponentModel.TypeDescriptor
                .GetProperties(panel)["Transparency"].GetEditor(typeof(System.Drawing.Design.UITypeEditor));
            Assert.Equal(System.Drawing.Design.UITypeEditorEditStyle.DropDown, editor.GetEditStyle(grid));
            // EditValue returns the value chosen by mouse-up, which also reaches the panel. The
            // drop-down is closed exactly once.
            Assert.Equal(40, editor.EditValue(grid, grid, panel.Transparency));
            Assert.Equal(40, panel.Transparency);
            Assert.Equal(1, grid.Closed);
        }
    }
}
