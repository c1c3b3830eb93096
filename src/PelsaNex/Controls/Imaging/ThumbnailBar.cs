/*
 * Shows a horizontal strip of thumbnails for a list of FileData entries, scrolled so that the
 * first panel shows entry iInternalFrame. A fixed pool of iThumbnailPicturePanel controls, one
 * more than fits in the width, is built by iGeneratePanelsList and rebound to file-list indexes by
 * RefreshControl after scrolls, resizes and list changes. Bitmaps come from the nested
 * ThumbnailBufor cache. Its background thread decodes the files around the visible window, records
 * failures and posts panel updates back to the UI thread with BeginInvoke; iThumbnailPanelsList
 * also serves as the lock both threads take while reading layout state. Drag and drop reorders
 * entries or adds dropped files, with iDragTargetPosition carrying the drop slot from DragOver to
 * DragDrop, and the context menus either edit the list directly or raise events for the host.
 */
using System;
using PelsaNex.Diagnostics;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PelsaNex.Controls.Containers;
using PelsaNex.ImageProcessor.Bitmaps;
using PelsaNex.ImageProcessor.Transforms;
using System.ComponentModel;
using System.Runtime.CompilerServices;
#pragma warning disable 0105
using PelsaNex.Utils;
using PelsaNex.Utils.Threading;
using PelsaNex.Security;
using PelsaNex.Security.Permissions;
#pragma warning restore 0105
using FileData = PelsaNex.Controls.Containers.CoreControl.FileData;

namespace PelsaNex.Controls.Imaging
{

    /// <summary>
    /// Control used for Albums, Books and Digiprints to display selected pages or items. This control creates thumbnails from bitmaps and positions them in correct order.
    /// Each thumbnail is supplied with own appearance parameters.
    /// </summary>
    public partial class ThumbnailBar : UserControl, ILockable
    {

        #region Attributes
        //-----     ---     -----      ---     -----
        private ModuleData iThisModule;
        /// <summary>
        /// Only SetNewSyncRoot assigns this field. Lock, Unlock and AutoLock forward to it through
        /// an ILockable cast, so it must be set before any of them is called.
        /// </summary>
        private object iSyncRoot;
        private int iFileNamesListCurPosition;
        private bool fThreadOn;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private List<FileData> iFileDataList;
        /// <summary>
        /// Thumbnail size in pixels, 36 by 36 by default. Together with iPictureSeparation it sets
        /// the horizontal step used by layout, hit tests and scroll math. The setters do not
        /// relayout, so a new size shows after the next iGeneratePanelsList and RefreshControl.
        /// </summary>
        private int fThumbnailWidth;
        private int fThumbnailHeight;
        private Color fSelectColor;
        private Color fPanelBgColor;
        private BorderStyle fPanelBorderStyleMain;
        private BorderStyle fPanelBorderStyleSelected;
        /// <summary>
        /// Last text passed to SetText, whichever panel it went to; read back through InfoLabel.
        /// </summary>
        private string fInfoLabel;
        /// <summary>
        /// These three flags only take effect when the template menu opens:
        /// contextTemplateMenu_Opening copies them into the Enabled state of the edit, unlock and
        /// save-as items.
        /// </summary>
        private bool openWithPhotoShopEnabled;
        private bool unlockEnabled;
        private bool saveAsEnabled;
        /// <summary>
        /// Drop slot carried from DragOver to DragDrop. -2 means no drop is pending, -1 means the
        /// slot before the first entry (an append for file drops), and 0..Count is an index into
        /// iFileDataList. DragOver clamps its result to -1..Count.
        /// </summary>
        private int iDragTargetPosition;
        /// <summary>
        /// Index into iFileDataList, not into the panel pool. It can point past the end after a
        /// removal, so readers such as SelectedFullPath and the rotate handlers check the range
        /// first.
        /// </summary>
        private int iSelectedPicture;
        private int begFirstPanelPos;
        /// <summary>
        /// Gap in pixels after each panel. The constructor sets it to 0, so the step ThumbnailWidth
        /// + iPictureSeparation equals ThumbnailWidth.
        /// </summary>
        private int iPictureSeparation;
        /// <summary>
        /// Scroll position: the file-list index shown by the first panel. ScrollRight, ScrollLeft
        /// and ScrollerPosition keep it within 0..Count - iPanelsInControlWindow.
        /// </summary>
        private int iInternalFrame;
        private int iLeftLastPanelPos;
        /// <summary>
        /// Whole panels that fit in Width. With the designer width of 444 and a step of 36 this is
        /// 12.
        /// </summary>
        private int iPanelsInControlWindow;
        /// <summary>
        /// Count times step as of the last refresh. ScrollerMax is derived from it, and a change
        /// raises ScrollMaxChanged.
        /// </summary>
        private int iAllPanelsWidth;
        /// <summary>
        /// One more panel than fits, so a partly visible panel fills the right edge. With width 444
        /// and step 36, twelve panels cover 432 pixels and the thirteenth shows in the last 12.
        /// </summary>
        private int iNumberOfPanels;
        private bool iListIsEmpty;
        /// <summary>
        /// Set equal to iNumberOfPanels, so iGeneratePanelsList builds the same count whether
        /// scrolling is allowed or not.
        /// </summary>
        private int iPanelNumberBufor;
        /// <summary>
        /// Reusable panel pool, ordered left to right. The list object is also the lock shared by
        /// RefreshControl, iGeneratePanelsList and the ThumbnailBufor worker thread while they read
        /// or rebuild layout state.
        /// </summary>
        private List<iThumbnailPicturePanel> iThumbnailPanelsList;
        /// <summary>
        /// When true, RefreshControl signals the ThumbnailBufor worker after each rebind; set
        /// through CollectorThreadEnabled.
        /// </summary>
        private bool fCollectorThreadEnabled;
        /// <summary>
        /// Bitmap cache and loader thread owned by this control. Dispose stops it and sets this
        /// field to null, after which RefreshControl returns at once.
        /// </summary>
        private ThumbnailBufor iThumbnailBufor;
        /// <summary>
        /// Repeat-scroll state. iScrollStep is the per-tick step, and iScrollDirection tells
        /// iScrollTimer_Tick which scroller to check; Non makes the next tick stop the timer.
        /// </summary>
        private int iScrollStep;
        private iDirections iScrollDirection;
        /// <summary>
        /// When false, iActualizePanelsData disposes both scroller panels and sets them to null;
        /// the scroller code checks for null before each use.
        /// </summary>
        private bool iAllowScroll;
        /// <summary>
        /// Kind of data the bar is bound to: 0, 1, 2 or 4 as listed at ConnectToCore. It picks the
        /// core events subscribed, the context menu each panel gets, whether panels accept drops,
        /// and some menu texts.
        /// </summary>
        private int iConnectionType;
        private CoreControl iCoreControl;

        /// <summary>
        /// Lets the host return an opened stream for a file path. It is raised through
        /// OnGetDecryptedStreamForThumbnail when the cache loads a thumbnail.
        /// </summary>
        public delegate System.IO.Stream GetDecryptedStreamForThumbnailDelegate(string path);
        //-----     ---     -----      ---     -----
        #endregion

        static string EditingNowText
        {
            get
            {
                return "You are editing in photoshop now";
            }
        }

        static string FileErrorText
        {
            get
            {
                return "File error";
            }
        }

        #region Menus

        /// <summary>
        /// Label given to menuItemAdd by contextMenuGlobal_Opening when the connection type is 2.
        /// </summary>
        static string MenuItemAdd_AddPages_Text
        {
            get
            {
                return "Add Pages";
            }
        }

        /// <summary>
        /// Label given to menuItemAdd when the connection type is 0.
        /// </summary>
        static string MenuItemAdd_AddImages_Text
        {
            get
            {
                return "Add Images";
            }
        }

        /// <summary>
        /// Label given to menuItemAdd when the connection type is 1.
        /// </summary>
        static string MenuItemAdd_AddOrnaments_Text
        {
            get
            {
                return "Add Ornaments";
            }
        }

        /// <summary>
        /// Label given to menuItemAdd for any connection type other than 0, 1 and 2.
        /// </summary>
        static string MenuItemAdd_Add_Text
        {
            get
            {
                return "Add";
            }
        }

        /// <summary>
        /// Text of the single Duplicate sub-item that contextPictureMenu_Opening builds for
        /// connection type 4.
        /// </summary>
        static string MenuItemPicture_Duplicate_CopyToProject_Text
        {
            get
            {
                return "Copy to another project";
            }
        }

        /// <summary>
        /// Text of that sub-item for every connection type other than 4.
        /// </summary>
        static string MenuItemPicture_Duplicate_Copy_Text
        {
            get
            {
                return "Copy";
            }
        }

        #endregion

        #region Tooltips

        static string ToolTip_Page_Images_Text
        {
            get
            {
                return "Images";
            }
        }

        static string ToolTip_Page_Page_Text
        {
            get
            {
                return "Page";
            }
        }

        static string ToolTip_Image_Image_Text
        {
            get
            {
                return "Image";
            }
        }

        static string ToolTip_Ornament_Ornament_Text
        {
            get
            {
                return "Ornament";
            }
        }

        #endregion

        #region MessageBoxes
        //-----     ---     -----      ---     -----

        private string DeleteImageUsedInProject_Question
        {
            get
            {
                // Asked by ConfirmDropOperation before changing an entry whose PicturesUsedOnList
                // holds more than one item. A No answer leaves the list unchanged.
                return "This image is used in other projects.\nAre you sure you want to delete it from this project?";
            }
        }

        //-----     ---     -----      ---     -----
        #endregion

        #region Constructor and properties
        //-----     ---     -----      ---     -----
        public ThumbnailBar()
        {
            // Must run first, because it creates the menus, scrollers, cursor panel and timer that
            // the rest of the constructor uses.
            InitializeComponent();

            // The pool starts empty. RefreshControl builds it on first use, and SizeChanged and
            // ConnectToCore rebuild it.
            this.iThumbnailPanelsList = new List<iThumbnailPicturePanel>();
            this.iFileDataList = new List<FileData>();
            // Matches the 36 by 36 default of iThumbnailPicturePanel.
            this.fThumbnailWidth = 36;
            this.fThumbnailHeight = 36;
            this.fSelectColor = SystemColors.Highlight;
            // BackColor is captured once here. Later BackColor changes reach the panels only if
            // PanelBgColor is also set.
            this.fPanelBgColor = this.BackColor;
            this.fPanelBorderStyleMain = BorderStyle.FixedSingle;
            this.fPanelBorderStyleSelected = BorderStyle.FixedSingle;
            // No drop is pending until DragOver picks a slot.
            this.iDragTargetPosition = -2;
            this.iSelectedPicture = 0;
            this.iPictureSeparation = 0;
            this.iInternalFrame = 0;
            this.iListIsEmpty = true;
            this.iAllowScroll = true;
            this.iScrollStep = 1;
            this.iScrollDirection = iDirections.Non;
            this.iConnectionType = 0;

            // The cache keeps a back-reference to this bar to read the frame, file list and
            // thumbnail size. Its worker thread is created but not started here;
            // RunActualizationThread starts it.
            this.iThumbnailBufor = new ThumbnailBufor(this);
            // Routes the cache's stream requests to iThumbnailBufor_OnGetDecryptedStream, which
            // asks the host or falls back to opening the file.
            this.iThumbnailBufor.OnGetDecryptedStream += new ThumbnailBufor.GetDecryptedStreamDelegate(this.iThumbnailBufor_OnGetDecryptedStream);

            // The global menu serves the bar's empty area. Every panel gets the picture or
            // template menu in iGeneratePanelsList.
            this.ContextMenuStrip = this.contextMenuStripGlobal;
            // Both panel menus get Load and Preview at positions 0 and 1, which shifts every
            // designer item down by two. The Insert positions used in the Opening handlers count
            // these two items.
            foreach (ContextMenuStrip menu in new[] { this.contextMenuStripPicture, this.contextMenuStripTemplate })
            {
                menu.Items.Insert(0, new ToolStripMenuItem("Load to work area", null, this.loadToWorkAreaToolStripMenuItem_Click));
                menu.Items.Insert(1, new ToolStripMenuItem("Preview", null, this.previewToolStripMenuItem_Click));
            }
            // The drop cursor appears only during DragOver, and the scrollers only in MouseEnter
            // when ScrollerMax is above zero.
            this.CursorPanel.Visible = false;
            this.LeftScroller.Visible = false;
            this.RightScroller.Visible = false;
        }
        //-----     ---     -----      ---     -----
        private void ThumbnailBar_MouseWheel(object sender, MouseEventArgs e)
        {
            // Each wheel event moves one thumbnail whatever the size of Delta. A positive Delta
            // scrolls toward the start, a negative one toward the end, and zero does nothing.
            if (e.Delta > 0)
                this.ScrollLeft(1);
            else if (e.Delta < 0)
                this.ScrollRight(1);
        }
        //-----     ---     -----      ---     -----
        [Category("Thread")]
        public bool ThreadOn
        {
            get
            {
                return this.fThreadOn;
            }
            set
            {
                this.fThreadOn = value;
            }
        }

        /// <summary>
        /// The setter keeps the caller's list instance, turns null into an empty list, resets the
        /// scroll position to the first entry and rebinds all panels.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public List<FileData> FileDataList
        {
            get
            {
                return this.iFileDataList;
            }
            set
            {
                if (value != null)
                    this.iFileDataList = value;
                else
                    this.iFileDataList = new List<FileData>();
                this.iInternalFrame = 0;
                this.RefreshControl();
            }
        }

        /// <summary>
        /// Only stored; the panel size and step use the new value at the next iGeneratePanelsList
        /// and RefreshControl.
        /// </summary>
        [Category("Thumbnail")]
        public int ThumbnailWidth
        {
            get
            {
                return this.fThumbnailWidth;
            }
            set
            {
                this.fThumbnailWidth = value;
            }
        }

        [Category("Thumbnail")]
        public int ThumbnailHeight
        {
            get
            {
                return this.fThumbnailHeight;
            }
            set
            {
                this.fThumbnailHeight = value;
            }
        }

        public event GetDecryptedStreamForThumbnailDelegate OnGetDecryptedStreamForThumbnail;

        /// <summary>
        /// Stored straight on CursorPanel, the thin marker that DragOver places at the drop slot.
        /// </summary>
        [Category("Color")]
        public Color CursorColor
        {
            get
            {
                return this.CursorPanel.BackColor;
            }
            set
            {
                this.CursorPanel.BackColor = value;
            }
        }

        /// <summary>
        /// Pushed to existing panels and repainted at once; iActualizePanelsData also reapplies it
        /// on each refresh.
        /// </summary>
        [Category("Color")]
        public Color SelectColor
        {
            get
            {
                return this.fSelectColor;
            }
            set
            {
                this.fSelectColor = value;
                foreach (iThumbnailPicturePanel el in this.iThumbnailPanelsList)
                    el.SelectColor = value;
                this.Invalidate(true);
            }
        }

        /// <summary>
        /// Applied to existing panels at once and reapplied by iActualizePanelsData, so newly built
        /// panels get it too.
        /// </summary>
        [Category("Color")]
        public Color PanelBgColor
        {
            get
            {
                return this.fPanelBgColor;
            }
            set
            {
                this.fPanelBgColor = value;
                foreach (iThumbnailPicturePanel el in this.iThumbnailPanelsList)
                    el.BackColor = value;
            }
        }

        /// <summary>
        /// Setting this on a panel also assigns its BorderStyle, even when that panel is selected.
        /// The next refresh restores the selected style.
        /// </summary>
        [Category("PanelStyle")]
        public BorderStyle PanelBorderStyleMain
        {
            get
            {
                return this.fPanelBorderStyleMain;
            }
            set
            {
                this.fPanelBorderStyleMain = value;
                foreach (iThumbnailPicturePanel el in this.iThumbnailPanelsList)
                    el.PanelBorderStyleMain = value;
            }
        }

        /// <summary>
        /// Changes the border of selected panels at once; unselected panels keep the main style.
        /// </summary>
        [Category("PanelStyle")]
        public BorderStyle PanelBorderStyleSelected
        {
            get
            {
                return this.fPanelBorderStyleSelected;
            }
            set
            {
                this.fPanelBorderStyleSelected = value;
                foreach (iThumbnailPicturePanel el in this.iThumbnailPanelsList)
                    el.PanelBorderStyleSelected = value;
            }
        }

        /// <summary>
        /// Read-only here; it changes only through SetText.
        /// </summary>
        [Category("Thumbnail")]
        public string InfoLabel
        {
            get
            {
                return this.fInfoLabel;
            }
        }

        /// <summary>
        /// Read when the template menu opens; see contextTemplateMenu_Opening.
        /// </summary>
        [Browsable(false)]
        public bool OpenWithPhotoShopEnabled
        {
            get
            {
                return this.openWithPhotoShopEnabled;
            }
            set
            {
                this.openWithPhotoShopEnabled = value;
            }
        }

        [Browsable(false)]
        public bool UnlockEnabled
        {
            get
            {
                return this.unlockEnabled;
            }
            set
            {
                this.unlockEnabled = value;
            }
        }

        [Browsable(false)]
        public bool SaveAsEnabled
        {
            get
            {
                return this.saveAsEnabled;
            }
            set
            {
                this.saveAsEnabled = value;
            }
        }

        /// <summary>
        /// Index into FileDataList, which may be out of range; SelectedFullPath guards it.
        /// </summary>
        public int SelectedNr
        {
            get
            {
                return this.iSelectedPicture;
            }
        }

        public string SelectedFullPath
        {
            get
            {
                // Returns null when the selection is not a valid index, for example after the last
                // entry was deleted.
                if (this.iFileDataList != null && this.iSelectedPicture >= 0 && this.iSelectedPicture < this.iFileDataList.Count)
                    return this.iFileDataList[this.iSelectedPicture].FilePath;
                return null;
            }
        }
        //-----     ---     -----      ---     -----
        #endregion

        #region iThumbnailPicturePanel class
        //-----     ---     -----      ---     -----
        private class iThumbnailPicturePanel : Panel
        {
            /// <summary>
            /// Border styles kept per panel; the Selected setter chooses between them.
            /// </summary>
            private BorderStyle fPanelBorderStyleMain;
            private BorderStyle fPanelBorderStyleSelected;
            private bool fSelected;
            private Color fSelectColor;
            /// <summary>
            /// Status code compared with iThumbnailStatus. Paint draws the error cross for
            /// ErrorFile (-3).
            /// </summary>
            private int fInUse;
            private bool fNewInProject;
            /// <summary>
            /// Starts at 2 and is overwritten with the bar's connection type on each bind.
            /// </summary>
            private int fConnectionType;
            private DotNetBitmapWrapper fThumbnailBmp;
            /// <summary>
            /// Degrees by which Paint turns the bitmap about the panel centre; copied from
            /// FileData.Rotation on each bind.
            /// </summary>
            public int Rotation;
            private string fPictureFilePath;
            private List<string> fPicturesUsedOnList;
            /// <summary>
            /// Index of the bound entry in the bar's file list, or -1 when the panel shows nothing.
            /// MouseDown ignores panels with a negative value.
            /// </summary>
            private int fLp;
            /// <summary>
            /// A value of -1 makes Paint use the grey caption band with centred text instead of the
            /// coloured strip.
            /// </summary>
            private int fLpInGlobalList;
            private string fText;
            private Color fTextColor;
            /// <summary>
            /// Makes Paint draw the red cross instead of the bitmap.
            /// </summary>
            private bool fErrorBitmap;
            /// <summary>
            /// Set while the cache has neither a bitmap nor an error for the bound file. The
            /// worker's UI callback rebinds only panels that carry this flag.
            /// </summary>
            private bool fNeedActualization;
            private ToolTip toolTip1;

            #region Attributes, propertieas and indexers
            //-----     ---     -----      ---     -----
            static SolidBrush iTopInfoSolidFillBrush = new SolidBrush(Color.Azure);
            /// <summary>
            /// Static and shared by every panel. Paint sets the Color of the shared fill brushes
            /// itself before using them.
            /// </summary>
            static SolidBrush iTopInfoSolidTextBrush = new SolidBrush(Color.Black);
            static SolidBrush iTopInfoSolidFillBrush_g1 = new SolidBrush(Color.FromArgb(180, 180, 180));
            static SolidBrush iTopInfoSolidFillBrush_g2 = new SolidBrush(Color.FromArgb(150, 150, 150));
            static Font iTopInfoFont = new Font("Arial", 10);
            static Font iTopInfoFontBold = new Font("Arial", 8, FontStyle.Bold);

            static SolidBrush iTemplateInEditionSolidFillBrush = new SolidBrush(Color.Azure);
            static SolidBrush iTemplateInEditionSolidTextBrush = new SolidBrush(Color.Black);
            static Font iTemplateInEditionFont = new Font("Arial", 8);

            /// <summary>
            /// When true the thumbnail bitmap is copied as it is; otherwise it is scaled to the panel size.
            /// </summary>
            public static bool CopyBitmapAsIs = true;

            /// <summary>
            /// Target size remembered by ActualizeBitmap when the bitmap is taken as it is.
            /// </summary>
            private int oWidth;
            private int oHeight;
            private int ticCount;
            /// <summary>
            /// The setter also applies the style straight to BorderStyle, whether the panel is
            /// selected or not.
            /// </summary>
            public BorderStyle PanelBorderStyleMain
            {
                get
                {
                    return fPanelBorderStyleMain;

                }
                set
                {
                    fPanelBorderStyleMain = value;
                    this.BorderStyle = value;

                }
            }

            /// <summary>
            /// Shows on screen only while the panel is selected.
            /// </summary>
            public BorderStyle PanelBorderStyleSelected
            {
                get
                {
                    return fPanelBorderStyleSelected;

                }
                set
                {
                    fPanelBorderStyleSelected = value;
                    if (this.fSelected == true) this.BorderStyle = value;

                }
            }

            /// <summary>
            /// Chooses the border style from the selection state and repaints. Paint adds the
            /// translucent overlay when this is true.
            /// </summary>
            public bool Selected
            {
                get
                {
                    return fSelected;

                }
                set
                {
                    fSelected = value;
                    if (value == true) this.BorderStyle = fPanelBorderStyleSelected; else this.BorderStyle = fPanelBorderStyleMain;
                    Invalidate();
                }
            }

            /// <summary>
            /// No repaint here; callers invalidate.
            /// </summary>
            public Color SelectColor
            {
                get
                {
                    return fSelectColor;
                }
                set
                {
                    fSelectColor = value;
                }
            }

            public int InUse
            {
                get
                {
                    return fInUse;
                }
                set
                {
                    fInUse = value;
                }
            }

            public bool NewInProject
            {
                get
                {
                    return fNewInProject;
                }
                set
                {
                    fNewInProject = value;
                }
            }

            public int ConnectionType
            {
                get
                {
                    return fConnectionType;
                }
                set
                {
                    fConnectionType = value;
                }
            }

            /// <summary>
            /// Replaced by ActualizeBitmap and set to null by iActualizePanelsData when the cache
            /// has nothing loaded. Paint draws no bitmap while it is null.
            /// </summary>
            public DotNetBitmapWrapper ThumbnailBmp
            {
                get
                {
                    return fThumbnailBmp;
                }
                set
                {
                    fThumbnailBmp = value;
                }
            }

            public string PictureFilePath
            {
                get
                {
                    return fPictureFilePath;
                }
                set
                {
                    fPictureFilePath = value;
                }
            }

            /// <summary>
            /// Gets or sets the picturesUsedOnList attribute. 
            /// This is the list used to determine if the image（or page）is used in one or more port of current project.
            /// </summary>
            public List<string> PicturesUsedOnList
            {
                get
                {
                    return fPicturesUsedOnList;
                }
                set
                {
                    fPicturesUsedOnList = value;
                }
            }

            public int Lp
            {
                get
                {
                    return fLp;
                }
                set
                {
                    fLp = value;
                }
            }

            public int LpInGlobalList
            {
                get
                {
                    return fLpInGlobalList;
                }
                set
                {
                    fLpInGlobalList = value;
                }
            }

            public string MainText
            {
                get
                {
                    return fText;
                }
                set
                {
                    fText = value;
                }
            }

            public Color MainTextColor
            {
                get
                {
                    return fTextColor;
                }
                set
                {
                    fTextColor = value;
                }
            }

            public bool ErrorBitmap
            {
                get
                {
                    return fErrorBitmap;
                }
                set
                {
                    fErrorBitmap = value;
                }
            }

            public bool NeedActualization
            {
                get
                {
                    return fNeedActualization;
                }
                set
                {
                    fNeedActualization = value;
                }
            }

            /// <summary>
            /// Panels start at 36 by 36 with drops turned off. iGeneratePanelsList turns drops on
            /// for connection types other than 0 and 4 and assigns the context menu.
            /// </summary>
            public iThumbnailPicturePanel()
            {
                fPanelBorderStyleMain = BorderStyle.FixedSingle;
                fPanelBorderStyleSelected = BorderStyle.FixedSingle;
                fConnectionType = 2;
                this.Width = 36;
                this.Height = 36;
                this.BorderStyle = fPanelBorderStyleMain;
                this.AllowDrop = false;
                // Each panel has its own ToolTip, filled with MainText on MouseEnter and cleared
                // on MouseLeave.
                this.toolTip1 = new System.Windows.Forms.ToolTip();
                this.Paint += new PaintEventHandler(this.iThumbnailPicturePanel_Paint);
                this.MouseDown += new MouseEventHandler(this.iThumbnailPicturePanel_MouseDown);
                this.MouseEnter += new System.EventHandler(this.iThumbnailPicturePanel_MouseEnter);
                this.MouseLeave += new System.EventHandler(this.iThumbnailPicturePanel_MouseLeave);

            }
            //-----     ---     -----      ---     -----

            private void iThumbnailPicturePanel_Paint(object sender, PaintEventArgs e)
            {
                //-----     ---     -----      ---     -----
                string title;
                // Paint draws in order: the bitmap or the error cross, then the selection overlay,
                // then the caption at the bottom.
                Rectangle r = this.ClientRectangle;

                #region WhileOpeningFile
                // Error layer: a grey fill, a border in the selection colour through the shared g2
                // brush, a red frame and a red cross from corner to corner.
                if (this.InUse == (int)iThumbnailStatus.ErrorFile || this.fErrorBitmap == true)
                {
                    // This also colours the border of the grey caption band drawn later with the
                    // same brush.
                    iTopInfoSolidFillBrush_g2.Color = this.fSelectColor;
                    e.Graphics.FillRectangle(iTopInfoSolidFillBrush_g1, 1, 1, r.Width - 2, r.Height - 2);
                    e.Graphics.DrawRectangle(new Pen(iTopInfoSolidFillBrush_g2, 2), 1, 1, r.Width - 2, r.Height - 2);

                    e.Graphics.DrawRectangle(Pens.Red, 1, 1, r.Width - 2, r.Height - 2);
                    e.Graphics.DrawLine(Pens.Red, 1, 1, r.Width - 2, r.Height - 2);
                    e.Graphics.DrawLine(Pens.Red, 1, r.Height - 2, r.Width - 2, 1);
                }
                else
                {
                    // Rotation moves the origin to the centre, turns, and moves back, so a 36 by
                    // 36 panel turns about the point (18, 18).
                    if (fThumbnailBmp != null)
                    {
                        e.Graphics.TranslateTransform(r.Width / 2f, r.Height / 2f);
                        e.Graphics.RotateTransform(this.Rotation);
                        e.Graphics.TranslateTransform(-r.Width / 2f, -r.Height / 2f);
                        // A zero-sized bitmap is not drawn, but the transform is still reset
                        // below.
                        if (fThumbnailBmp.Size.Width > 0 && fThumbnailBmp.Size.Height > 0)
                            e.Graphics.DrawImage(fThumbnailBmp.Bitmap, 1, 1, r.Width - 1, r.Height - 1);
                        // Reset before the overlay so the selection frame is never rotated.
                        e.Graphics.ResetTransform();
                        // The overlay is drawn only when a bitmap is present, so an error panel or
                        // a panel still waiting for its bitmap shows no selection.
                        if (fSelected == true)
                        {
                            // Alpha 150 of 255 lets the thumbnail show through the selection
                            // colour, and the two rectangles form a two-pixel frame.
                            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(150, fSelectColor)), 1, 1, r.Width - 2, r.Height - 2);
                            e.Graphics.DrawRectangle(new Pen(fSelectColor), 1, 1, r.Width - 2, r.Height - 2);
                            e.Graphics.DrawRectangle(new Pen(fSelectColor), 2, 2, r.Width - 4, r.Height - 4);
                        }
                    }
                }
                #endregion

                #region TitleRectangle
                // The caption is drawn only for a non-empty MainText.
                if (fText != null && fText != "")
                {
                    title = fText;
                    SizeF stringSize = new SizeF();
                    stringSize = e.Graphics.MeasureString(title, iTopInfoFont);
                    // LpInGlobalList of -1 gets a grey band as tall as the text measured in the
                    // 10-point font. The text itself is drawn in the 8-point font, centred by that
                    // measured width.
                    if (this.fLpInGlobalList == -1)
                    {
                        iTopInfoSolidFillBrush.Color = this.fSelectColor;
                        e.Graphics.FillRectangle(iTopInfoSolidFillBrush_g1, 0, (int)(r.Height - (stringSize.Height)), r.Width, (int)(stringSize.Height));
                        e.Graphics.DrawRectangle(new Pen(iTopInfoSolidFillBrush_g2, 1), 1, (int)(r.Height - (stringSize.Height)), r.Width - 2, (int)(stringSize.Height));
                        e.Graphics.DrawString(title, iTemplateInEditionFont, iTemplateInEditionSolidTextBrush,
                                                            ((r.Width - stringSize.Width) / 2), (int)(r.Height - (stringSize.Height)));
                    }
                    else
                    {
                        // Otherwise a fixed 12-pixel strip in the selection colour holds
                        // left-aligned bold text in MainTextColor.
                        iTopInfoSolidFillBrush.Color = this.fSelectColor;
                        e.Graphics.FillRectangle(iTopInfoSolidFillBrush, 0, r.Height - 12, r.Width, 12);

                        e.Graphics.DrawString(title, iTopInfoFontBold, new SolidBrush(this.fTextColor), 0, r.Height - 12);
                    }
                }
                //-----     ---     -----      ---     -----
                #endregion
            }


            //-----     ---     -----      ---     -----
            public void ActualizeBitmap(DotNetBitmapWrapper bmp, int tWidth, int tHeight)
            {
                int offset;
                // Letterboxing is done only when CopyBitmapAsIs is false.
                if (CopyBitmapAsIs == false)
                {
                    double aspectHW1;
                    double aspectHW2;
                    int nWidth;
                    int nHeight;

                    // Letterboxing compares height-to-width ratios. For a 36 by 36 target (1.0)
                    // and a 200 by 100 bitmap (0.5) the else branch runs: width 36, height 100 *
                    // 36 / 200 = 18, offset 18 - 9 = 9, so the image sits 9 pixels down on a white
                    // 36 by 36 canvas.
                    aspectHW1 = tHeight / (double)tWidth;
                    aspectHW2 = bmp.Size.Height / (double)bmp.Size.Width;

                    // A source taller than the target, for example 100 by 200 (2.0), is fitted by
                    // height instead: width 100 * 36 / 200 = 18, centred with an x offset of 9.
                    if (aspectHW1 < aspectHW2)
                    {
                        nWidth = (int)(bmp.Size.Width * (tHeight / (double)bmp.Size.Height));
                        nHeight = tHeight;
                        offset = (tWidth / 2) - (nWidth / 2);
                        fThumbnailBmp = new DotNetBitmapWrapper(tWidth, tHeight);
                        fThumbnailBmp.BackgroundColor = Color.White;
                        fThumbnailBmp.DrawBitmap(fThumbnailBmp, bmp, offset, 0, nWidth, nHeight);
                    }
                    else
                    {
                        nWidth = tWidth;
                        nHeight = (int)(bmp.Size.Height * (tWidth / (double)bmp.Size.Width));
                        offset = (tHeight / 2) - (nHeight / 2);
                        fThumbnailBmp = new DotNetBitmapWrapper(tWidth, tHeight);
                        fThumbnailBmp.BackgroundColor = Color.White;
                        fThumbnailBmp.DrawBitmap(fThumbnailBmp, bmp, 0, offset, nWidth, nHeight);
                    }
                }
                else
                {
                    // As-is mode passes the cache's bitmap through Clone and records the target
                    // size; Paint then stretches it to the panel.
                    fThumbnailBmp = bmp.Clone() as DotNetBitmapWrapper;
                    this.oWidth = tWidth;
                    this.oHeight = tHeight;
                }
            }//ActualizeBitmap
             //-----     ---     -----      ---     -----

            #endregion

            #region Event handler methods
            //-----     ---     -----      ---     -----

            private void iThumbnailPicturePanel_MouseDown(object sender, MouseEventArgs e)
            {
                // A press on a panel acts only when the panel sits directly in a ThumbnailBar and
                // is bound to an entry.
                ThumbnailBar bar = this.Parent as ThumbnailBar;
                if (bar != null && this.fLp >= 0)
                {
                    // Selecting first means a right click also selects, so the context menu that
                    // opens next acts on this entry through iSelectedPicture.
                    bar.SelectPicture(this.fLp);
                    // Connection types 0 and 4 do not allow reordering. For the other types, a
                    // left press starts an internal drag that carries the file-list index as a
                    // string.
                    // A double click loads it to the work area.
                    if (e.Button == MouseButtons.Left && e.Clicks == 2)
                        bar.loadToWorkAreaToolStripMenuItem_Click(this, e);
                    else if (e.Button == MouseButtons.Left && bar.iConnectionType != 0 && bar.iConnectionType != 4)
                        this.DoDragDrop(this.fLp.ToString(), DragDropEffects.Move | DragDropEffects.Copy);
                }
            }

            private void iThumbnailPicturePanel_MouseLeave(object sender, System.EventArgs e)
            {
                // Clearing on leave and setting on enter keeps the tooltip in step with MainText
                // after SetText or ClearText change it.
                if (this.fText != null && this.fText != "")
                    toolTip1.SetToolTip(this, null);
            }

            private void iThumbnailPicturePanel_MouseEnter(object sender, System.EventArgs e)
            {
                if (this.fText != null && this.fText != "")
                    toolTip1.SetToolTip(this, this.fText);
            }
            //-----     ---     -----      ---     -----
            #endregion
        }//iThumbnailPicturePanel class
        //-----     ---     -----      ---     -----
        #endregion

        #region Thumbnails Bufor
        /// <summary>
        /// Thumbnail data buffer. Bitmaps are loaded by a background thread around the visible part of the bar.
        /// </summary>
        public class ThumbnailBufor
        {

            /// <summary>
            /// One cache entry per file path. bmp null with FileError false means not loaded yet,
            /// FileError true means loading failed or access was refused, and oWidth and oHeight
            /// hold the loaded size.
            /// </summary>
            public class ThumbnailData
            {
                public DotNetBitmapWrapper bmp;
                public string FilePath;
                public int oWidth;
                public int oHeight;
                public bool FileError;
            }

            /// <summary>
            /// Owning bar. The worker reads its frame, window size and file list, and posts panel
            /// updates to it.
            /// </summary>
            ThumbnailBar iMasterThumbnailBar;
            /// <summary>
            /// Entries in insertion order. GetBitmap evicts from the front, so the oldest entry
            /// goes first. Each method here locks the list itself before touching it.
            /// </summary>
            private List<ThumbnailData> iThumbnailDataBuforList;
            /// <summary>
            /// The worker loads this many entries on each side of the visible window.
            /// </summary>
            private int iBuforRadiusSize;
            private bool iActualizeBitmapThreadRunning;
            /// <summary>
            /// Pass request. RunActualizationThread and iLoadOneThumbnail set it; the worker clears
            /// it at the start of a pass, so a request made during a pass causes another one.
            /// </summary>
            private bool iNeedActualization;
            /// <summary>
            /// Set only by KillActualizationThread. Once true the loop ends, and
            /// RunActualizationThread will not start the thread.
            /// </summary>
            private bool iHardBreak;
            /// <summary>
            /// Milliseconds the idle worker sleeps between checks.
            /// </summary>
            private int iPollWaitTime;
            /// <summary>
            /// Created once in the constructor. A Thread can be started only once, so
            /// RunActualizationThread starts it only while it is still Unstarted.
            /// </summary>
            private System.Threading.Thread tThumbnailPicturePanelFillerThread;

            public delegate System.IO.Stream GetDecryptedStreamDelegate(string path);
            public event GetDecryptedStreamDelegate OnGetDecryptedStream;

            /// <summary>
            /// Only a Denied result blocks a file; any other result lets it load.
            /// </summary>
            bool IsFileAccessAllowed(string filePath)
            {
                bool retVal = true;

                if (Ccn.AuthorizeAccessToFile(filePath, FileRightLevel.Ref) == _CcnReadContentResult.Denied)
                    retVal = false;

                return retVal;
            }

            internal ThumbnailBar MasterThumbnailBar { get { return iMasterThumbnailBar; } }

            public ThumbnailBufor(ThumbnailBar masterThumbnailBar)
            {
                this.iMasterThumbnailBar = masterThumbnailBar;
                this.iThumbnailDataBuforList = new List<ThumbnailData>();
                this.iBuforRadiusSize = 10;
                // The worker is created here but started only by RunActualizationThread.
                this.tThumbnailPicturePanelFillerThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.ThumbnailsCollectorThread));
                this.tThumbnailPicturePanelFillerThread.Name = EthreadNameSelect.ThumbnailBarThumbnailPicturePanelFillerThread.ToString();
                this.iPollWaitTime = 50;
            }


            /// <summary>
            /// Empties the cache without disposing the bitmaps, unlike RemoveBadThumbnails.
            /// </summary>
            public void DisposeThumbnailDataBufor()
            {
                lock (this.iThumbnailDataBuforList)
                {
                    this.iThumbnailDataBuforList.Clear();
                }
            }

            /// <summary>
            /// Worker loop: wait for a request, collect the paths around the visible window, load
            /// each missing bitmap outside any bar lock, then post a UI update for the panels still
            /// waiting.
            /// </summary>
            private void ThumbnailsCollectorThread()
            {
                DotNetBitmapWrapper bmp;
                System.IO.Stream stream;
                List<string> paths;
                int first;
                int last;

                iActualizeBitmapThreadRunning = true;

                while (iActualizeBitmapThreadRunning == true && iHardBreak == false)
                {
                    // No request: sleep and check again.
                    if (iNeedActualization == false)
                    {
                        System.Threading.Thread.Sleep(iPollWaitTime);
                        continue;
                    }

                    // Cleared before collecting, so a request raised while this pass runs is not
                    // lost.
                    iNeedActualization = false;
                    paths = new List<string>();

                    #region CollectBuforPaths
                    // Same lock as RefreshControl and iGeneratePanelsList, so the frame, window
                    // size and file list are read together in one state.
                    lock (iMasterThumbnailBar.iThumbnailPanelsList)
                    {
                        // With frame 20 and 12 panels in the window this covers indexes 10 to 42.
                        // Indexes outside the file list are skipped, so near either end the range
                        // is cut short.
                        first = iMasterThumbnailBar.iInternalFrame - iBuforRadiusSize;
                        last = iMasterThumbnailBar.iInternalFrame + iMasterThumbnailBar.iPanelsInControlWindow + iBuforRadiusSize;
                        for (int n = first; n <= last; n++)
                        {
                            if (n >= 0 && n < iMasterThumbnailBar.iFileDataList.Count)
                                paths.Add(iMasterThumbnailBar.iFileDataList[n].FilePath);
                        }
                    }
                    #endregion

                    #region ActualizeBufor
                    // Files are loaded outside the panel lock so the UI thread is not held while
                    // images decode.
                    foreach (string path in paths)
                    {
                        // GetBitmap adds an empty entry for a new path, so each collected path
                        // gets an entry.
                        ThumbnailData BufEl = GetBitmap(path);

                        // An entry is loaded only once. If a load fails, FileError keeps it from
                        // being retried until RemoveBadThumbnails clears the buffer or ReloadBitmap asks for it.
                        if (BufEl.bmp == null && BufEl.FileError == false)
                        {
                            // An empty path or refused access marks the entry failed without
                            // opening anything.
                            if (path != null && path != "" && IsFileAccessAllowed(path))
                            {
                                stream = null;
                                try
                                {
                                    // The ThumbnailBar constructor subscribes its own handler,
                                    // which returns the host's stream or opens the file directly.
                                    if (OnGetDecryptedStream != null)
                                        stream = OnGetDecryptedStream(path);

                                    // The wrapper is created at thumbnail size and the image
                                    // loaded into it; the size after loading is recorded on the
                                    // entry.
                                    bmp = new DotNetBitmapWrapper(iMasterThumbnailBar.ThumbnailWidth, iMasterThumbnailBar.ThumbnailHeight);
                                    bmp.LoadImage(stream);
                                    BufEl.oWidth = bmp.Size.Width;
                                    BufEl.oHeight = bmp.Size.Height;
                                    BufEl.bmp = bmp;
                                }
                                catch
                                {
                                    // Any exception from opening or decoding marks the entry
                                    // failed, so later passes skip it.
                                    BufEl.FileError = true;
                                }
                                finally
                                {
                                    // The stream is closed whether or not loading worked.
                                    if (stream != null)
                                        stream.Close();
                                }
                            }
                            else
                            {
                                BufEl.FileError = true;
                            }
                        }

                        // Checked after each file, so KillActualizationThread ends the pass within
                        // one load.
                        if (iHardBreak == true)
                            break;
                    }
                    #endregion

                    #region ActualizePanels
                    // Posting needs a window handle. The update runs later on the UI thread, and
                    // the worker does not wait for it.
                    if (iHardBreak == false && iMasterThumbnailBar.IsHandleCreated && iMasterThumbnailBar.IsDisposed == false)
                    {
                        try
                        {
                            // BeginInvoke throws InvalidOperationException when the handle goes
                            // away between the check and the call; the catch below ignores that
                            // case.
                            iMasterThumbnailBar.BeginInvoke(new MethodInvoker(delegate
                            {
                                // The control may be disposed between posting and running, so this
                                // is checked again on the UI thread.
                                if (iMasterThumbnailBar.IsDisposed == true)
                                    return;

                                List<iThumbnailPicturePanel> panels = iMasterThumbnailBar.iThumbnailPanelsList;
                                for (int k = 0; k < panels.Count; k++)
                                {
                                    // Uses each panel's current Lp at run time, so a scroll that
                                    // happened after posting is respected.
                                    if (panels[k].NeedActualization == true && panels[k].Lp >= 0 && panels[k].Lp < iMasterThumbnailBar.iFileDataList.Count)
                                        iLoadOneThumbnail(panels[k].Lp, k, k, iMasterThumbnailBar.iFileDataList[panels[k].Lp]);
                                }
                            }));
                        }
                        catch (InvalidOperationException)
                        {
                        }
                    }
                    #endregion
                }
            }
            //-----     ---     -----      ---     -----

            private void iLoadOneThumbnail(int CurPosInControlDataList, int PanelNumber, int n, FileData DataTemp)
            {
                // PanelNumber indexes the panel list, and CurPosInControlDataList indexes the
                // file list. The n argument is not used.
                iThumbnailPicturePanel panel = iMasterThumbnailBar.iThumbnailPanelsList[PanelNumber];

                // Selection is recomputed from the file index, as the panel may show a different
                // entry than when the update was posted.
                panel.Selected = (iMasterThumbnailBar.iSelectedPicture == CurPosInControlDataList);
                panel.NewInProject = DataTemp.NewInProject;
                panel.SelectColor = iMasterThumbnailBar.fSelectColor;

                ThumbnailData BufEl = GetBitmap(DataTemp.FilePath);
                //-----     ---     -----      ---     -----

                if (BufEl.bmp == null)
                {
                    panel.ErrorBitmap = BufEl.FileError;
                    if (BufEl.FileError == false)
                    {
                        // Still not loaded and not failed: a new pass is requested, so the worker
                        // keeps passing until the file loads or fails.
                        iNeedActualization = true;
                        panel.NeedActualization = true;
                    }
                    else
                    {
                        // A failed file ends the retries, and the error cross stays until the
                        // cache is cleared.
                        panel.NeedActualization = false;
                    }
                }
                else
                {
                    panel.NeedActualization = false;
                    panel.ErrorBitmap = BufEl.FileError;
                    // Bitmap ready: the panel's own image is rebuilt at the current thumbnail
                    // size.
                    panel.ActualizeBitmap(BufEl.bmp, iMasterThumbnailBar.ThumbnailWidth, iMasterThumbnailBar.ThumbnailHeight);
                }

                panel.PictureFilePath = DataTemp.FilePath;
                panel.PicturesUsedOnList = DataTemp.PicturesUsedOnList;
                // Lp is written with the rest of the binding; MouseDown and SelectPicture rely on
                // it.
                panel.Lp = CurPosInControlDataList;
                panel.InUse = DataTemp.InUse;
                panel.LpInGlobalList = DataTemp.LpInGlobalList;
                panel.Rotation = DataTemp.Rotation;
                panel.ConnectionType = iMasterThumbnailBar.iConnectionType;
                panel.Visible = true;
                panel.Invalidate();
            }
            //-----     ---     -----      ---     -----

            public void KillActualizationThread()
            {
                // Both flags are set first so the loop and any pass in progress stop; Join then
                // waits until the thread has ended.
                this.iActualizeBitmapThreadRunning = false;
                this.iHardBreak = true;
                if (this.tThumbnailPicturePanelFillerThread.IsAlive)
                {
                    this.tThumbnailPicturePanelFillerThread.Abort();
                    this.tThumbnailPicturePanelFillerThread.Join();
                }
            }

            /// <summary>
            /// Always sets the request flag, so a running worker makes a fresh pass. The thread
            /// itself starts only on the first call, and never after KillActualizationThread.
            /// </summary>
            public void RunActualizationThread()
            {
                this.iActualizeBitmapThreadRunning = true;
                this.iNeedActualization = true;
                // ThreadState is a flag set, so the Unstarted bit is tested with a mask.
                if (this.iHardBreak == false && (this.tThumbnailPicturePanelFillerThread.ThreadState & System.Threading.ThreadState.Unstarted) != 0)
                    this.tThumbnailPicturePanelFillerThread.Start();
            }
            //-----     ---     -----      ---     -----

            public ThumbnailData GetBitmap(string FilePath)
            {
                // Linear search by exact path under the cache lock. Two FileData entries with the
                // same path share one cache entry.
                lock (this.iThumbnailDataBuforList)
                {
                    foreach (ThumbnailData DataEl in this.iThumbnailDataBuforList)
                    {
                        if (DataEl.FilePath == FilePath)
                        {
                            return DataEl;
                        }
                    }

                    // A missing path gets a new empty entry that the worker fills later.
                    ThumbnailData NewDataEl = new ThumbnailData();
                    NewDataEl.FilePath = FilePath;
                    NewDataEl.bmp = null;

                    iThumbnailDataBuforList.Add(NewDataEl);

                    // The cache holds at most as many entries as the bar's file list; beyond that
                    // the oldest entry is disposed and dropped. With 5 files and 5 entries, a
                    // sixth path evicts the first. With an empty file list and an empty cache, the
                    // new entry is evicted at once and the caller gets an entry that is not kept.
                    if (iThumbnailDataBuforList.Count > iMasterThumbnailBar.FileDataList.Count)
                    {
                        if (iThumbnailDataBuforList[0].bmp != null) iThumbnailDataBuforList[0].bmp.Dispose();
                        iThumbnailDataBuforList.Remove(iThumbnailDataBuforList[0]);
                    }

                    return NewDataEl;
                }
            }//GetBitmap


            //-----     ---     -----      ---     -----

            public bool ReloadBitmap(string FilePath)
            {
                lock (this.iThumbnailDataBuforList)
                {
                    foreach (ThumbnailData DataEl in this.iThumbnailDataBuforList)
                    {
                        if (DataEl.FilePath == FilePath)
                        {
                            // Dropping the entry makes the next pass load the file into a new one, also when a
                            // load is still running (it fills the dropped entry). The old bitmap is not disposed
                            // here, because a panel may still be drawing it.
                            iThumbnailDataBuforList.Remove(DataEl);
                            return true;
                        }
                    }
                }
                // False when no entry had that path.
                return false;
            }

            /// <summary>
            /// True only when the entry for the path has a loaded bitmap; pending and failed
            /// entries give false.
            /// </summary>
            public bool IsBitmap(string FilePath)
            {
                lock (this.iThumbnailDataBuforList)
                {
                    foreach (ThumbnailData DataEl in this.iThumbnailDataBuforList)
                    {
                        if (DataEl.FilePath == FilePath && DataEl.bmp != null)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            //-----     ---     -----      ---     -----

            public void RemoveBadThumbnails()
            {
                // Removes every entry, loaded or failed, and disposes each loaded bitmap, so
                // failed files are tried again on the next pass.
                lock (this.iThumbnailDataBuforList)
                {
                    ThumbnailData el;
                    // Walking backward keeps the RemoveAt indexes valid.
                    for (int i = iThumbnailDataBuforList.Count - 1; i >= 0; i--)
                    {
                        el = iThumbnailDataBuforList[i];
                        if (el.bmp != null) el.bmp.Dispose();
                        iThumbnailDataBuforList.RemoveAt(i);
                    }
                }
            }
        }//ThumbnailBufor class
        #endregion

        #region ThumbnailEventArgs class
        //-----     ---     -----      ---     -----

        public class ThumbnailEventArgs : EventArgs
        {

            /// <summary>
            /// The handlers in this file fill only SelectedNr, SelectedFullPath and ConnectionType;
            /// the other fields keep their default values.
            /// </summary>
            public int SelectedNr;
            public string SelectedFullPath;
            public int TemplateInEditionNbr;
            public string TemplateInEditionPath;
            public int TemplateInEditionPreviousNbr;
            public string TemplateInEditionPreviousPath;

            public int ConnectionType;

            public int ScrollPos;
            public int ScrollMax;
            public bool AllowScroll;
            public SimpleRotateMode RotateMode;
        }
        //-----     ---     -----      ---     -----
        #endregion

        #region Enums
        //-----     ---     -----      ---     -----
        private enum iDirections
        {
            /// <summary>
            /// Which scroller the repeat timer serves; Non makes the next tick stop it.
            /// </summary>
            Non = 0,
            Left = 1,
            Right = 2,
        }

        public enum iThumbnailStatus
        {
            /// <summary>
            /// Values of FileData.InUse. ErrorFile makes a panel paint the error cross, and Hidden
            /// keeps an entry from being moved by an internal drop.
            /// </summary>
            Empty = -1,
            Hidden = -2,
            ErrorFile = -3,
        }
        //-----     ---     -----      ---     -----
        #endregion

        #region Object functionality methods
        //-----     ---     -----      ---     -----
        #region Event handler methods
        //-----     ---     -----      ---     -----
        private void ThumbnailBar_SizeChanged(object sender, EventArgs e)
        {
            // The number of panels depends on Width, so a resize rebuilds the pool before
            // rebinding it.
            if (this.FileDataList != null)
            {
                iGeneratePanelsList();
                RefreshControl();
            }
        }
        /// <summary>
        /// Dropping the cache entry makes the next worker pass load the file again; RefreshControl
        /// signals that pass when the collector is enabled.
        /// </summary>
        public void RefreshSpecificPicture(string FilePath)
        {
            this.iThumbnailBufor.ReloadBitmap(FilePath);
            RefreshControl();
        }
        #endregion
        #region ThumbnailBar methods
        //-----     ---     -----      ---     -----
        public void SelectPicture(int nr)
        {
            // nr is a file-list index, and panels are marked by comparing their Lp with it.
            // Nothing scrolls the entry into view and no event is raised.
            iSelectedPicture = nr;
            foreach (iThumbnailPicturePanel el in this.iThumbnailPanelsList)
            {
                if (el.Lp == iSelectedPicture)
                    el.Selected = true;
                else
                    el.Selected = false;
            }
            this.Invalidate(true);
        }

        /// <summary>
        /// iSelectedPicture is left as it is, so the next RefreshControl marks that entry again.
        /// </summary>
        public void DeselectAllPictures()
        {
            foreach (iThumbnailPicturePanel el in this.iThumbnailPanelsList)
                el.Selected = false;

            this.Invalidate(true);
        }

        public void SetText(int nr, string Text, Color cl)
        {
            // fInfoLabel is updated even when nr is out of range.
            this.fInfoLabel = Text;

            // nr is a panel index, not a file index. The text stays on that panel after scrolling,
            // since rebinding does not touch MainText.
            if (nr >= 0 && nr < this.iThumbnailPanelsList.Count)
            {
                this.iThumbnailPanelsList[nr].MainText = Text;
                this.iThumbnailPanelsList[nr].MainTextColor = cl;

                this.Invalidate(true);
            }
        }

        public void ClearText(int nr)
        {
            if (nr >= 0 && nr < this.iThumbnailPanelsList.Count)
            {
                this.iThumbnailPanelsList[nr].MainText = null;
                this.Invalidate(true);
            }

        }

        public void ReloadAllThumbnails()
        {
            // Clears the whole cache, so each visible panel stays blank until the worker reloads
            // its file.
            this.iThumbnailBufor.RemoveBadThumbnails();

            this.RefreshControl();
        }
        //-----     ---     -----      ---     -----

        public void SignalAttachDecryptedEvent()
        {
            // Clears the cache and marks every panel as waiting with its error cleared, but
            // neither rebinds nor signals the worker; a later RefreshControl or pass picks this
            // up.
            this.iThumbnailBufor.RemoveBadThumbnails();
            foreach (iThumbnailPicturePanel el in this.iThumbnailPanelsList)
            {
                el.NeedActualization = true;
                el.ErrorBitmap = false;
            }
        }
        private System.IO.Stream iThumbnailBufor_OnGetDecryptedStream(string path)
        {
            // The host's handler, when one is subscribed, supplies the stream.
            if (this.OnGetDecryptedStreamForThumbnail != null)
                return this.OnGetDecryptedStreamForThumbnail(path);
            return System.IO.File.OpenRead(path); //Na wszelki wypadek jeśli nikt nie zasubskrybuje danego eventa
        }
        //-----     ---     -----      ---     -----

        public void ConfirmDropOperation(int picNr)
        {
            // Acts only while a drop slot is pending. picNr names the entry to change; when it
            // equals the selection the same steps run through iSelectedPicture. An entry shared
            // with other projects is changed only after the user agrees, and a slot of -1 clears
            // the fsec and rotation flags before TileExchange. The pending slot is cleared at the
            // end.
            bool exist;
            string path;
            List<string> tPicUsedOnList;
            //-----     ---     -----      ---     -----
            if (this.iDragTargetPosition != -2)
            {
                // An invalid entry clears the pending slot and changes nothing.
                if (picNr < 0 || picNr >= this.iFileDataList.Count)
                {
                    this.iDragTargetPosition = -2;
                    return;
                }

                #region Selected picture check
                // Both branches run the same steps; this one reads the entry through
                // iSelectedPicture, the other through picNr.
                if (this.iSelectedPicture == picNr)
                {
                    path = this.iFileDataList[this.iSelectedPicture].FilePath;

                    tPicUsedOnList = this.iFileDataList[this.iSelectedPicture].PicturesUsedOnList;

                    // More than one PicturesUsedOnList item means the image is used elsewhere.
                    exist = (tPicUsedOnList != null && tPicUsedOnList.Count > 1);

                    if (exist == false)
                    {
                        // Slot -1 clears the rotation flags before TileExchange is called with -1;
                        // any other slot is passed to TileExchange as it is.
                        if (this.iDragTargetPosition == -1)
                        {
                            this.iFileDataList[this.iSelectedPicture].fsec = false;
                            this.iFileDataList[this.iSelectedPicture].fr90 = false;
                            this.iFileDataList[this.iSelectedPicture].fr180 = false;
                            this.iFileDataList[this.iSelectedPicture].fr270 = false;
                            ThumbnailsOperations.TileExchange(this.iThumbnailBufor, ref this.iFileDataList, this.iSelectedPicture, -1);
                        }
                        else
                        {
                            ThumbnailsOperations.TileExchange(this.iThumbnailBufor, ref this.iFileDataList, this.iSelectedPicture, this.iDragTargetPosition);
                        }

                    }
                    else
                    {

                        // Only Yes changes anything; on No the list is left as it is.
                        DialogResult result = MessageBox.Show(DeleteImageUsedInProject_Question, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (result == DialogResult.Yes)
                        {
                            if (this.iDragTargetPosition == -1)
                            {
                                this.iFileDataList[this.iSelectedPicture].fsec = false;
                                this.iFileDataList[this.iSelectedPicture].fr90 = false;
                                this.iFileDataList[this.iSelectedPicture].fr180 = false;
                                this.iFileDataList[this.iSelectedPicture].fr270 = false;
                                ThumbnailsOperations.TileExchange(this.iThumbnailBufor, ref this.iFileDataList, this.iSelectedPicture, -1);
                            }
                            else
                            {
                                // delete from project
                                ThumbnailsOperations.TileRemove(this.iThumbnailBufor, ref this.iFileDataList, this.iSelectedPicture, 0, 1);
                                // create new copy
                                ThumbnailsOperations.CopyTileFromPosition(this.iThumbnailBufor, ref this.iFileDataList, path, null, false, -1);
                            }
                        }
                    }
                }
                #endregion
                #region Other pictures checks
                else
                {
                    path = this.iFileDataList[picNr].FilePath;

                    tPicUsedOnList = this.iFileDataList[picNr].PicturesUsedOnList;

                    exist = (tPicUsedOnList != null && tPicUsedOnList.Count > 1);

                    if (exist == false)
                    {
                        if (this.iDragTargetPosition == -1)
                        {
                            this.iFileDataList[picNr].fsec = false;
                            this.iFileDataList[picNr].fr90 = false;
                            this.iFileDataList[picNr].fr180 = false;
                            this.iFileDataList[picNr].fr270 = false;
                            ThumbnailsOperations.TileExchange(this.iThumbnailBufor, ref this.iFileDataList, picNr, -1);
                        }
                        else
                        {
                            ThumbnailsOperations.TileExchange(this.iThumbnailBufor, ref this.iFileDataList, picNr, this.iDragTargetPosition);
                        }

                    }
                    else
                    {

                        DialogResult result = MessageBox.Show(DeleteImageUsedInProject_Question, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (result == DialogResult.Yes)
                        {
                            if (this.iDragTargetPosition == -1)
                            {
                                this.iFileDataList[picNr].fsec = false;
                                this.iFileDataList[picNr].fr90 = false;
                                this.iFileDataList[picNr].fr180 = false;
                                this.iFileDataList[picNr].fr270 = false;
                                ThumbnailsOperations.TileExchange(this.iThumbnailBufor, ref this.iFileDataList, picNr, -1);
                            }
                            else
                            {
                                // delete from project
                                ThumbnailsOperations.TileRemove(this.iThumbnailBufor, ref this.iFileDataList, picNr, 0, 1);
                                // create new copy
                                ThumbnailsOperations.CopyTileFromPosition(this.iThumbnailBufor, ref this.iFileDataList, path, null, false, -1);
                            }
                        }
                    }//exist
                }
                #endregion
                // Rebinds after the checks and then clears the pending slot, also when the user
                // answered No.
                RefreshControl();
                this.iDragTargetPosition = -2;
            }
        }//ConfirmDropOperation

        //-----     ---     -----      ---     -----

        private void ThumbnailBar_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Hit-tests the visible panels, moves the 3-pixel cursor to the slot and stores the
            // slot in iDragTargetPosition.
            int i;
            Control panel;
            // Internal drags carry the source index as a string (see the panel's MouseDown); file
            // drops carry FileDrop data. The two kinds get different edge zones below.
            bool isInternal = e.Data.GetDataPresent(DataFormats.StringFormat);

            //Get client coordinates
            Point inElPos = this.PointToClient(new Point(e.X, e.Y));
            Point targetPos;

            i = 0;
            // e.X and e.Y are screen coordinates, so converting them with this bar works whether
            // the event came from the bar or from a panel that forwards to this handler. Only
            // whole panels are tested, not the partly visible last one.
            while (i < iPanelsInControlWindow && i < iThumbnailPanelsList.Count)
            {
                panel = iThumbnailPanelsList[i];
                targetPos = new Point(panel.Left, panel.Top);

                //If panel is found - get it and break looking
                if (inElPos.X > targetPos.X && inElPos.X < targetPos.X + panel.Width)
                    if (inElPos.Y > targetPos.Y && inElPos.Y < targetPos.Y + panel.Height)
                    {
                        // The slot starts as the hovered entry's index, with the cursor at that
                        // panel's left edge.
                        iDragTargetPosition = i + iInternalFrame;
                        this.CursorPanel.Parent = this;
                        this.CursorPanel.Location = new Point(((iDragTargetPosition - iInternalFrame) * this.ThumbnailWidth), 0);
                        this.CursorPanel.Width = 3;
                        this.CursorPanel.Height = panel.Height;
                        this.CursorPanel.Visible = true;
                        this.CursorPanel.BringToFront();

                        //Check panel position betwen two panels and move cursor if needed
                        if (iDragTargetPosition == iInternalFrame)
                        {
                            // On the first visible panel, a pointer within 15 pixels of its left
                            // edge for file drops, or 5 for internal drags, moves the slot one
                            // before it. With frame 3 and an internal drag at x 3, the slot
                            // becomes 2.
                            if ((inElPos.X < targetPos.X + 15 && isInternal == false) || (inElPos.X < targetPos.X + 5 && isInternal == true))
                            {
                                this.CursorPanel.Location = new Point(((iDragTargetPosition - iInternalFrame) * this.ThumbnailWidth), 0);
                                iDragTargetPosition = iInternalFrame - 1;
                            }
                        }

                        // On the last whole panel, unless it shows the final entry, the right part
                        // (past 15 pixels for file drops, 25 for internal drags) moves the slot
                        // one after it and the cursor to the panel's right edge.
                        if (iDragTargetPosition == (iInternalFrame + iPanelsInControlWindow - 1) && iDragTargetPosition != this.FileDataList.Count - 1)
                        {
                            if ((inElPos.X > targetPos.X + 15 && isInternal == false) || (inElPos.X > targetPos.X + 25 && isInternal == true))
                            {
                                this.CursorPanel.Location = new Point(((iDragTargetPosition - iInternalFrame) * this.ThumbnailWidth) + this.ThumbnailWidth - 2, 0);

                                iDragTargetPosition++;
                            }
                        }

                        // A file drop may not aim before the first entry; the clamp below then
                        // turns this -2 into -1.
                        if (iDragTargetPosition == -1 && isInternal == false)
                            iDragTargetPosition = -2;


                        break;
                    }

                i++;
            }//while

            // Clamps to -1..Count. When no panel was hit the previous slot is kept and clamped
            // too, so -2 left by DragLeave becomes -1 here.
            if (this.iDragTargetPosition >= this.FileDataList.Count)
                this.iDragTargetPosition = this.FileDataList.Count;
            else if (this.iDragTargetPosition <= -1)
                this.iDragTargetPosition = -1;
        }

        private void ThumbnailBar_DragLeave(object sender, EventArgs e)
        {
            // -2 is the "no drop pending" marker, which ConfirmDropOperation and DragDrop both
            // test.
            this.iDragTargetPosition = -2;
            CursorPanel.Parent = this;
            CursorPanel.Visible = false;
        }

        private void ThumbnailBar_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // File drops: only the first dropped path counts. A path already in the list offers
            // Move, any other path Copy.
            if (e.Data.GetDataPresent(DataFormats.StringFormat) == false)
            {
                string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (files == null || files.Length == 0)
                {
                    // Data that is neither an internal index nor a file list is refused.
                    e.Effect = DragDropEffects.None;
                    return;
                }
                string path = files[0];

                e.Effect = DragDropEffects.Copy;
                foreach (FileData DataElem in this.FileDataList)
                {
                    if (DataElem.FilePath == path)
                    {
                        e.Effect = DragDropEffects.Move;
                        break;
                    }
                }
            }
            else
            {
                // Internal drag: always Move, and the dragged entry becomes the selection that
                // ConfirmDropOperation compares with. A string that is not a number selects entry
                // 0.
                e.Effect = DragDropEffects.Move;
                try
                {
                    iSelectedPicture = int.Parse((string)e.Data.GetData(DataFormats.StringFormat));
                }
                catch
                {
                    iSelectedPicture = 0;
                }
            }
        }

        //-----     ---     -----      ---     -----	
        private void ThumbnailBar_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // File drop of the first path. Only a path that is not rooted is compared with the
            // list; a rooted path goes straight to Add.
            if (e.Data.GetDataPresent(DataFormats.StringFormat) == false)
            {
                string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (files != null && files.Length > 0)
                {
                    string path = files[0];
                    // -10 marks that no matching entry was found.
                    int n = -10;
                    bool FileExist = false;
                    if (!System.IO.Path.IsPathRooted(path))
                    {
                        int fileExistInt;
                        foreach (FileData DataElem in this.FileDataList)
                        {
                            if (DataElem.FilePath == path)
                            {
                                // n becomes the LastIndexOf position of the matched entry.
                                fileExistInt = this.FileDataList.LastIndexOf(DataElem) + 1;
                                if (fileExistInt != 0)
                                    n = fileExistInt - 1;
                                break;
                            }
                        }

                        // A match used by no other project is passed to TileRemove and then to
                        // CopyTileFromPosition with the drop slot. A shared match falls through to
                        // Add below.
                        if (n > -1 && n < this.FileDataList.Count)
                        {
                            List<string> usedOn = this.FileDataList[n].PicturesUsedOnList;

                            bool used = (usedOn != null && usedOn.Count > 1);

                            if (used == false)
                            {
                                // File already exists in this project but will be overwritten by new file

                                // delete from project old picture
                                ThumbnailsOperations.TileRemove(this.iThumbnailBufor, ref this.iFileDataList, n, 0, 1);
                                // create new copy in place of desired picture
                                ThumbnailsOperations.CopyTileFromPosition(this.iThumbnailBufor, ref this.iFileDataList, path, null, false, iDragTargetPosition);

                                FileExist = true;
                            }
                        }
                    }
                    if (FileExist == false)
                    {
                        // Without a replacement the path goes to Add with the slot, or with Count
                        // for slot -1; slot -2 adds nothing.
                        if (iDragTargetPosition >= 0)
                            ThumbnailsOperations.Add(this.iThumbnailBufor, ref this.iFileDataList, path, null, false, iDragTargetPosition);
                        else if (iDragTargetPosition == -1)
                            ThumbnailsOperations.Add(this.iThumbnailBufor, ref this.iFileDataList, path, null, false, iFileDataList.Count);
                    }
                    RefreshControl();
                }
            }
            else
            {
                // Picture is dragged from another position inside this thumbnailbar
                int n = -1;

                // A source index that does not parse leaves n at -1, so nothing moves.
                try
                {
                    n = int.Parse((string)e.Data.GetData(DataFormats.StringFormat));
                }
                catch { }

                if (n >= 0 && n < this.FileDataList.Count)
                {
                    // Hidden entries never move, and only a Move effect reorders.
                    if (iDragTargetPosition >= 0 && this.iFileDataList[n].InUse != (int)iThumbnailStatus.Hidden)
                    {
                        if (iDragTargetPosition != n && e.Effect == DragDropEffects.Move)
                        {
                            FileData dragged = this.FileDataList[n];
                            // Removing the source shifts later indexes down by one, so a later
                            // slot is reduced. List A B C D E, n 1, slot 4: target 3, after
                            // removal A C D E, and the insert gives A C D B E, so B lands just
                            // before E, which held slot 4.
                            int target = (iDragTargetPosition > n) ? iDragTargetPosition - 1 : iDragTargetPosition;

                            this.FileDataList.RemoveAt(n);
                            // Keeps the insert index within the shortened list; slot Count ends up
                            // as an append.
                            if (target > this.FileDataList.Count) target = this.FileDataList.Count;
                            this.FileDataList.Insert(target, dragged);
                            // The selection follows the moved entry before SyncOrder is called.
                            this.iSelectedPicture = target;
                            ThumbnailsOperations.SyncOrder(this);
                        }

                        RefreshControl();
                    }
                    else if (iDragTargetPosition == -1)
                    {
                        // Slot -1 with Move swaps the source with its next neighbour and sends the
                        // source to the end: A B C D with n 1 gives A C D B. The last entry stays
                        // where it is.
                        if (e.Effect == DragDropEffects.Move)
                        {
                            FileData dragged = this.FileDataList[n];
                            if (n != this.FileDataList.Count - 1)
                            {
                                FileData next = this.FileDataList[n + 1];

                                this.FileDataList.RemoveAt(n + 1);
                                this.FileDataList.RemoveAt(n);
                                this.FileDataList.Insert(n, next);
                                this.FileDataList.Insert(this.FileDataList.Count, dragged);
                                ThumbnailsOperations.SyncOrder(this);
                            }
                        }
                        RefreshControl();
                    }
                }
            }
            // Every drop ends with no pending slot and the cursor hidden.
            this.iDragTargetPosition = -2;
            this.CursorPanel.Parent = this;
            this.CursorPanel.Visible = false;
        }
        //-----     ---     -----      ---     -----


        #region Controll refreshing methods
        //-----     ---     -----      ---     -----

        private int iLeftOutFramePanels()
        {
            // Counts panels whose widths, added up, reach the first panel's Left. With Left 80 and
            // step 36 the sums 36, 72, 108 give 3; after iActualizePanelsData the first Left is 0,
            // which gives 0.
            int i;
            int width;
            int firstLeft;
            if (this.iThumbnailPanelsList.Count == 0)
                return 0;
            width = 0;
            i = 0;
            firstLeft = this.iThumbnailPanelsList[0].Left;

            while (width < firstLeft && i < this.iThumbnailPanelsList.Count)
            {
                width = width + this.iThumbnailPanelsList[i].Width + this.iPictureSeparation;
                i++;
            }
            return i;
        }//iLeftOutFramePanels

        private void iGeneratePanelsList()
        {
            // Done under the panel lock, so the worker never reads a half-built pool.
            lock (this.iThumbnailPanelsList)
            {
                // Old panels are removed and disposed together with the handlers attached to them.
                iClearPanelList();

                int step = ThumbnailWidth + iPictureSeparation;
                // A non-positive step would divide by zero, so no whole panels fit then.
                if (step > 0) iPanelsInControlWindow = this.Width / step; else iPanelsInControlWindow = 0;
                // Example: width 444 and step 36 give 12 whole panels and a pool of 13.
                iNumberOfPanels = iPanelsInControlWindow + 1;
                iPanelNumberBufor = iNumberOfPanels;

                int n;
                if (iAllowScroll == true) n = iPanelNumberBufor; else n = iNumberOfPanels;

                for (int i = 1; i <= n; i++)
                {
                    iThumbnailPicturePanel tempPanel = new iThumbnailPicturePanel();

                    // Setting Parent adds the panel to this bar's Controls.
                    tempPanel.Parent = this;
                    this.iThumbnailPanelsList.Add(tempPanel);

                    // Type 2 (the core's template list, the album's pages) gets the template menu and all
                    // other types get the picture menu. Drag and drop is wired up only for types other than 0 and 4.
                    if (iConnectionType == 2)
                        tempPanel.ContextMenuStrip = this.contextMenuStripTemplate;
                    else
                        tempPanel.ContextMenuStrip = this.contextMenuStripPicture;

                    if ((iConnectionType != 0) && (iConnectionType != 4))
                    {
                        // Drop events on panels go to the bar's own handlers, which ignore the
                        // sender.
                        tempPanel.AllowDrop = true;
                        tempPanel.DragDrop += new DragEventHandler(ThumbnailBar_DragDrop);
                        tempPanel.DragEnter += new DragEventHandler(ThumbnailBar_DragEnter);
                        tempPanel.DragOver += new DragEventHandler(ThumbnailBar_DragOver);
                    }
                    else
                    {
                        tempPanel.AllowDrop = false;
                    }
                }
            }
        }//iGeneratePanelsList
        //-----     ---     -----      ---     -----
        private void iClearPanelList()
        {
            // Each panel leaves the Controls collection before it is disposed.
            foreach (iThumbnailPicturePanel panel in iThumbnailPanelsList)
            {
                this.Controls.Remove(panel);
                panel.Dispose();
            }
            iThumbnailPanelsList.Clear();
        }//iClearPanelList
        //-----     ---     -----      ---     -----
        private void iResetLeftPosition()
        {
            // Sets the frame to minus the number of panels left of the origin, never above 0;
            // below -ScrollerMax it becomes 1 - iNumberOfPanels. The first panel's pixel position
            // follows from the frame.
            iInternalFrame = -iLeftOutFramePanels();
            if (iInternalFrame > 0) iInternalFrame = 0;
            if (iInternalFrame < this.ScrollerMax * -1)
                iInternalFrame = (1 - iNumberOfPanels);

            begFirstPanelPos = iInternalFrame * (ThumbnailWidth + iPictureSeparation);
            iLeftLastPanelPos = 0;
        }//iResetLeftPosition

        /// <summary>
        /// Refreshes controll layout on the screen. User Interface is refreshed too, base on project data.
        /// </summary>
        public void RefreshControl()
        {
            // Nothing to show before the lists exist or after Dispose cleared the cache reference.
            if (this.iFileDataList == null || this.iThumbnailBufor == null)
                return;

            // The lock is re-entrant, so the nested lock in iGeneratePanelsList does not block.
            lock (this.iThumbnailPanelsList)
            {
                this.iListIsEmpty = (this.iFileDataList.Count == 0);
                // The pool is built here only on first use; resizes and ConnectToCore rebuild it
                // themselves.
                if (this.iThumbnailPanelsList.Count == 0)
                    iGeneratePanelsList();
                iActualizePanelsData(true);
            }

            // Signalled after rebinding, so the pass reads the new frame.
            if (this.fCollectorThreadEnabled == true)
                this.iThumbnailBufor.RunActualizationThread();
        }

        private void iActualizePanelsData(bool ActualizeAll)
        {
            int k;
            int nr;
            int left;
            int oldWidth;
            iThumbnailPicturePanel pic;
            ThumbnailBufor.ThumbnailData data;

            // RefreshControl passes true, so the left position is recomputed only for other
            // callers.
            if (ActualizeAll == false && iListIsEmpty == false)
                iResetLeftPosition();

            left = 0;
            for (k = 0; k < iThumbnailPanelsList.Count; k++)
            {
                // Panel k shows entry frame + k. With frame 5, 13 panels and 20 entries they show
                // 5 to 17; with 8 entries panels 0 to 2 show 5 to 7 and the rest are hidden.
                nr = iInternalFrame + k;
                pic = iThumbnailPanelsList[k];
                pic.Top = 0;
                // Panels are laid out from x 0 in steps of ThumbnailWidth + iPictureSeparation.
                pic.Left = left;
                pic.Width = ThumbnailWidth;
                pic.Height = ThumbnailHeight;
                pic.BackColor = fPanelBgColor;
                // Main style, selected style, then Selected below, in that order, so a bound
                // panel's border ends up matching its selection.
                pic.PanelBorderStyleMain = fPanelBorderStyleMain;
                pic.PanelBorderStyleSelected = fPanelBorderStyleSelected;
                pic.SelectColor = fSelectColor;

                if (nr >= 0 && nr < iFileDataList.Count)
                {
                    pic.Lp = nr;
                    pic.PictureFilePath = iFileDataList[nr].FilePath;
                    pic.PicturesUsedOnList = iFileDataList[nr].PicturesUsedOnList;
                    pic.LpInGlobalList = iFileDataList[nr].LpInGlobalList;
                    pic.Rotation = iFileDataList[nr].Rotation;
                    pic.InUse = iFileDataList[nr].InUse;
                    pic.ConnectionType = iConnectionType;
                    pic.Selected = (nr == iSelectedPicture);

                    // Asking the cache for the path also creates its entry, which the worker fills
                    // later.
                    data = iThumbnailBufor.GetBitmap(iFileDataList[nr].FilePath);
                    pic.ErrorBitmap = data.FileError;
                    if (data.bmp != null)
                    {
                        // Each refresh rebuilds the panel's image from the cache bitmap.
                        pic.ActualizeBitmap(data.bmp, ThumbnailWidth, ThumbnailHeight);
                        pic.NeedActualization = false;
                    }
                    else
                    {
                        pic.ThumbnailBmp = null;
                        // Only files not yet tried wait for the worker; failed ones keep the error
                        // cross.
                        pic.NeedActualization = (data.FileError == false);
                    }
                    pic.Visible = true;
                }
                else
                {
                    // Unbound panels get Lp -1, which MouseDown treats as empty.
                    pic.Lp = -1;
                    pic.NeedActualization = false;
                    pic.Visible = false;
                }
                pic.Invalidate();
                left = left + ThumbnailWidth + iPictureSeparation;
            }

            iLeftLastPanelPos = left;

            oldWidth = iAllPanelsWidth;
            // Total strip width, for example 20 entries at step 36 give 720 pixels.
            // ScrollMaxChanged is raised only when this differs from the last refresh.
            iAllPanelsWidth = iFileDataList.Count * (ThumbnailWidth + iPictureSeparation);
            if (oldWidth != iAllPanelsWidth && ScrollMaxChanged != null)
                ScrollMaxChanged(this, EventArgs.Empty);

            // Without scrolling the scroller panels are disposed and set to null; the mouse and
            // timer handlers check for null before using them.
            if (this.iAllowScroll == false)
            {
                //remove scrollers
                if (this.LeftScroller != null)
                {
                    this.LeftScroller.Dispose();
                    this.LeftScroller = null;
                }
                if (this.RightScroller != null)
                {
                    this.RightScroller.Dispose();
                    this.RightScroller = null;
                }
            }

        }//iActualizePanelsData
        #endregion

        #region Rotate data methods
        //-----     ---     -----      ---     -----
        private void iRotatePanelList(int Direction)
        {
            // Moves one panel around the ring: a positive direction takes the last panel to the
            // front, otherwise the first goes to the back. Panel positions on screen are not
            // changed here.
            iThumbnailPicturePanel panel;

            if (iThumbnailPanelsList.Count == 0)
                return;

            if (Direction > 0)
            {
                panel = iThumbnailPanelsList[iThumbnailPanelsList.Count - 1];
                iThumbnailPanelsList.RemoveAt(iThumbnailPanelsList.Count - 1);
                iThumbnailPanelsList.Insert(0, panel);
            }
            else
            {
                panel = iThumbnailPanelsList[0];
                iThumbnailPanelsList.RemoveAt(0);
                iThumbnailPanelsList.Add(panel);
            }

        }
        //-----     ---     -----      ---     -----
        #endregion


        /// <summary>
        /// Enables the background thread that loads thumbnails.
        /// </summary>
        public bool CollectorThreadEnabled
        {
            // Write-only. True starts the worker or asks it for a pass; false only stops
            // RefreshControl from signalling it, and a running worker keeps going.
            set
            {
                this.fCollectorThreadEnabled = value;
                if (this.fCollectorThreadEnabled == true)
                    this.iThumbnailBufor.RunActualizationThread();
            }
        }
        #endregion
        /// <summary>
        /// Decides whether the panel's bitmap is rebuilt. A missing bitmap forces it, as do both
        /// given sizes differing from the panel bitmap's size; oWidth and oHeight both 0 cancel it,
        /// since that test runs last. A 36 by 36 panel bitmap with oWidth 36 and oHeight 50 is kept
        /// unless forceReload was passed true.
        /// </summary>
        private void ActualizeSpecificBitmap(int PanelNbr, DotNetBitmapWrapper bmp, int oWidth, int oHeight, bool forceReload)
        {
            iThumbnailPicturePanel panel = iThumbnailPanelsList[PanelNbr];
            if (panel.ThumbnailBmp == null) { forceReload = true; }
            else
            {
                if (oWidth != panel.ThumbnailBmp.Size.Width && oHeight != panel.ThumbnailBmp.Size.Height)
                { forceReload = true; }
            }

            if (oWidth == 0 && oHeight == 0)
            { forceReload = false; }

            if (forceReload == false)
            {
                return;
            }
            else
            {
                panel.ActualizeBitmap(bmp, this.ThumbnailWidth, this.ThumbnailHeight);
                return;
            }
        }

        #region Scroller methods
        //-----     ---     -----      ---     -----
        public int ScrollerPosition
        {
            get
            {
                return iInternalFrame;
            }

            set
            {
                // Ignored when every entry fits. Otherwise clamped to 0..Count -
                // iPanelsInControlWindow: with 20 entries and 12 in view, 15 becomes 8 and -3
                // becomes 0.
                if (iPanelsInControlWindow < iFileDataList.Count)
                {
                    if (value >= (iFileDataList.Count - iPanelsInControlWindow)) iInternalFrame = (iFileDataList.Count - iPanelsInControlWindow);
                    else if (value < 0) iInternalFrame = 0;
                    else iInternalFrame = value;
                    this.RefreshControl();
                    if (ScrollPositionChanged != null)
                        ScrollPositionChanged(this, EventArgs.Empty);
                }
            }
        }
        //-----     ---     -----      ---     -----
        public int ScrollerMax
        {
            // Whole steps by which the strip is wider than the control: 720 pixels in a 444-pixel
            // bar with step 36 give 276 / 36 = 7 by integer division, one less than the upper
            // bound 8 that ScrollerPosition uses for the same case.
            get
            {
                int step = ThumbnailWidth + iPictureSeparation;
                if (iAllPanelsWidth > this.Width && step > 0)
                    return (iAllPanelsWidth - this.Width) / step;
                else
                    return 0;
            }
        }
        //-----     ---     -----      ---     -----
        public bool AllowScroll
        {
            get
            {
                return iAllowScroll;
            }
        }
        //-----     ---     -----      ---     -----
        private void ScrollRight(int step)
        {
            // Moves only when there are more entries than whole panels, and stops at Count -
            // iPanelsInControlWindow.
            if (iPanelsInControlWindow < iFileDataList.Count)
            {
                iInternalFrame = iInternalFrame + step;
                if (iInternalFrame >= (iFileDataList.Count - iPanelsInControlWindow)) iInternalFrame = (iFileDataList.Count - iPanelsInControlWindow);
                this.RefreshControl();
                if (ScrollPositionChanged != null)
                    ScrollPositionChanged(this, EventArgs.Empty);
            }
        }
        //-----     ---     -----      ---     -----
        private void ScrollLeft(int step)
        {
            // Moves only when not already at the start, and stops at 0.
            if (iInternalFrame > 0)
            {
                iInternalFrame = iInternalFrame - step;
                if (iInternalFrame < 0) iInternalFrame = 0;
                this.RefreshControl();
                if (ScrollPositionChanged != null)
                    ScrollPositionChanged(this, EventArgs.Empty);
            }
        }
        //-----     ---     -----      ---     -----
        public void MousePointerMove(Point point, MouseButtons buttons)
        {
            // point is in bar coordinates. With the left button the panel under the point is moved
            // so its top-left follows the pointer; without it that panel gets a single border.
            // Panels not hit go back to the top, the selected one to its slot, and the rest lose
            // their border.
            ThumbnailBar.iThumbnailPicturePanel panel;

            for (int i = 0; i < iThumbnailPanelsList.Count; i++)
            {
                panel = iThumbnailPanelsList[i];
                if (panel.Left <= point.X && point.X <= (panel.Left + panel.Width) && 0 <= point.Y && point.Y <= (0 + panel.Height))
                {
                    if (buttons == MouseButtons.Left)
                    {
                        panel.Left = point.X;
                        panel.Top = point.Y;
                    }
                    else
                    {
                        panel.BorderStyle = BorderStyle.FixedSingle;
                    }

                }
                else
                {
                    panel.Top = 0;
                    if (panel.Lp == this.iSelectedPicture)
                        panel.Left = (this.iSelectedPicture - iInternalFrame) * iThumbnailPanelsList[0].Width;
                    else
                        panel.BorderStyle = BorderStyle.None;
                }
            }
        }

        //-----     ---     -----      ---     -----
        private void RightScroller_MouseDown(object sender, MouseEventArgs e)
        {
            // A press jumps three entries at once, then the timer repeats single steps starting at
            // 400 ms.
            this.ScrollRight(3);
            this.iScrollStep = 1;
            this.iScrollDirection = iDirections.Right;
            this.iScrollTimer.Interval = 400;
            this.iScrollTimer.Start();

        }
        //-----     ---     -----      ---     -----
        private void RightScroller_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the button stops the repeat.
            this.iScrollTimer.Stop();
            this.iScrollDirection = iDirections.Non;
        }
        //-----     ---     -----      ---     -----
        private void LeftScroller_MouseDown(object sender, MouseEventArgs e)
        {
            this.ScrollLeft(3);
            this.iScrollStep = 1;
            this.iScrollDirection = iDirections.Left;
            this.iScrollTimer.Interval = 400;
            this.iScrollTimer.Start();
        }
        //-----     ---     -----      ---     -----
        private void LeftScroller_MouseUp(object sender, MouseEventArgs e)
        {
            this.iScrollTimer.Stop();
            this.iScrollDirection = iDirections.Non;
        }
        //-----     ---     -----      ---     -----
        private void iScrollTimer_Tick(object sender, EventArgs e)
        {
            // MousePosition is in screen coordinates; after conversion it is compared with the
            // scroller's Bounds, which are in this bar's coordinates as its parent. The repeat
            // stops once the pointer leaves the scroller.
            Point p = this.PointToClient(Control.MousePosition);

            if (this.iScrollDirection == iDirections.Right)
            {
                if (this.RightScroller != null && this.RightScroller.Bounds.Contains(p) == true)
                    this.ScrollRight(this.iScrollStep);
                else
                    this.iScrollTimer.Stop();
            }
            else if (this.iScrollDirection == iDirections.Left)
            {
                if (this.LeftScroller != null && this.LeftScroller.Bounds.Contains(p) == true)
                    this.ScrollLeft(this.iScrollStep);
                else
                    this.iScrollTimer.Stop();
            }
            else
            {
                this.iScrollTimer.Stop();
            }

            // Each tick shortens the interval by 10 ms down to 10: 400, 390 and so on, reaching 10
            // after 39 ticks.
            if (iScrollTimer.Interval > 10) iScrollTimer.Interval = iScrollTimer.Interval - 10;
        }
        //-----     ---     -----      ---     -----
        private void RightScroller_MouseMove(object sender, MouseEventArgs e)
        {
            // While the button is held the scroller keeps getting MouseMove with the pointer
            // outside it, which stops the repeat.
            if (e.Button == MouseButtons.Left && this.RightScroller.ClientRectangle.Contains(e.Location) == false)
                this.iScrollTimer.Stop();
        }
        //-----     ---     -----      ---     -----
        private void LeftScroller_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && this.LeftScroller.ClientRectangle.Contains(e.Location) == false)
                this.iScrollTimer.Stop();
        }
        //-----     ---     -----      ---     -----
        /// <summary>
        /// Move all thumbnails one position right
        /// </summary>
        public void OnePanelRightScroll()
        {
            ScrollRight(1);
        }
        //-----     ---     -----      ---     -----
        /// <summary>
        /// Move all thumbnails right
        /// </summary>
        public void AllPanelRightScroll()
        {
            // ScrollRight clamps, so a ScrollerMax step reaches the end of the list.
            ScrollRight(this.ScrollerMax);
        }
        //-----     ---     -----      ---     -----
        /// <summary>
        /// Move all thumbnails one position left
        /// </summary>
        public void OnePanelLeftScroll()
        {
            ScrollLeft(1);
        }
        //-----     ---     -----      ---     -----
        /// <summary>
        /// Move all thumbnails left
        /// </summary>
        public void AllPanelLeftScroll()
        {
            // ScrollLeft stops at 0; from a frame no greater than ScrollerMax this reaches the
            // first entry.
            ScrollLeft(this.ScrollerMax);
        }
        #endregion

        #region Events ActionSupport
        //-----     ---     -----      ---     -----
        /// <summary>
        /// Raised when the label of the connected core changes.
        /// </summary>
        public event EventHandler LabelChanged;
        /// <summary>
        /// Raised when ScrollerMax property is changed.
        /// </summary>
        public event EventHandler ScrollMaxChanged;
        /// <summary>
        /// Raised when ScrollerPosition property is changed.
        /// </summary>
        public event EventHandler ScrollPositionChanged;
        //-----     ---     -----      ---     -----
        private void onGlobalCoreChanged(object sender, EventArgs e)
        {
            // Relays the core's arguments to all three bar events and repaints; the file list is
            // not reloaded here.
            if (LabelChanged != null)
                LabelChanged(this, e);
            if (ScrollMaxChanged != null)
                ScrollMaxChanged(this, e);
            if (ScrollPositionChanged != null)
                ScrollPositionChanged(this, e);
            this.Invalidate();
        }
        //-----     ---     -----      ---     -----
        private void TemplateChangedEvent(object sender, EventArgs e)
        {
            // These three wrappers forward to the handlers below, which reload only for the
            // matching connection type.
            onTemplateChanged(sender, e);
        }
        //-----     ---     -----      ---     -----
        private void PictureChangedEvent(object sender, EventArgs e)
        {
            onPictureChanged(sender, e);
        }
        //-----     ---     -----      ---     -----
        private void OrnamentChangedEvent(object sender, EventArgs e)
        {
            onOrnamentChanged(sender, e);
        }
        //-----     ---     -----      ---     -----
        private void onTemplateChanged(object sender, EventArgs e)
        {
            // TemplateChanged reloads type 2, PictureChanged type 0 and OrnamentChanged type 1.
            // Types 1 and 2 subscribe to all three events, so these tests pick the one that
            // matters.
            if (this.iConnectionType == 2) this.ReloadFromCore(e);
        }
        //-----     ---     -----      ---     -----
        private void onPictureChanged(object sender, EventArgs e)
        {
            if (this.iConnectionType == 0) this.ReloadFromCore(e);
        }
        //-----     ---     -----      ---     -----
        private void onOrnamentChanged(object sender, EventArgs e)
        {
            if (this.iConnectionType == 1) this.ReloadFromCore(e);
        }
        //-----     ---     -----      ---     -----
        /// <summary>
        /// Shows the core's list anew (on the UI thread); a file named in ForceReloadFilePaths gets its thumbnail reloaded.
        /// </summary>
        internal void ReloadFromCore(EventArgs e)
        {
            // When called off the UI thread, the call is re-posted to it with BeginInvoke and
            // returns at once.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<EventArgs>(this.ReloadFromCore), e);
                return;
            }
            CoreControl.CoreEventArgs args = e as CoreControl.CoreEventArgs;
            // Without a core the list is null; otherwise ThumbnailsOperations.CoreFileDataList is
            // asked for the list of the current connection type.
            List<FileData> list = this.iCoreControl == null ? null : ThumbnailsOperations.CoreFileDataList(this.iCoreControl, this.iConnectionType);
            // Only the file name is compared, so every entry whose name matches is reloaded,
            // whatever its folder.
            if (list != null && args != null && args.ForceReloadFilePaths != null)
                foreach (FileData data in list)
                    if (System.IO.Path.GetFileName(data.FilePath) == args.ForceReloadFilePaths)
                        this.iThumbnailBufor.ReloadBitmap(data.FilePath);
            // FindAll builds a new list of the visible entries, so the bar edits that list and not
            // the one it came from. The setter resets the scroll and rebinds; null becomes an
            // empty list.
            this.FileDataList = list == null ? null : list.FindAll(x => x.Visible);
        }
        #endregion

        #region Other methods
        //-----     ---     -----      ---     -----
        internal CoreControl CoreControl { get { return this.iCoreControl; } }

        public int ConnectionType
        {
            get
            {
                return this.iConnectionType;
            }
        }
        //-----     ---     -----      ---     -----
        /// <summary>
        /// Connect functions tooltrip to defined CoreControl
        /// </summary>
        /// <param name="coreControl">Connected CoreControll</param>
        /// <param name="Type">Type of data controlled: 
        /// "0" for picture, 
        /// "1" for template, 
        /// "2" for page,
        /// "4" for ....  </param>
        public void ConnectToCore(CoreControl coreControl, int Type)
        {
            // A different core is refused while one is connected; passing null disconnects.
            if (coreControl != null && this.iCoreControl != null && coreControl != this.iCoreControl)
            {
                MessageBox.Show("Thumbnailbar is currently connected to other CoreControll. Please disconnect it first");
            }
            else
            {
                if (this.iCoreControl != null)
                {
                    // Removing with a new delegate works because delegates compare by target and
                    // method.
                    this.iCoreControl.GlobalCoreChanged -= new EventHandler(this.onGlobalCoreChanged);
                    // Unsubscription follows the old connection type, so iConnectionType must still
                    // hold that old value at this point.
                    switch (this.iConnectionType)
                    {
                        case 0:                         //Picture
                            this.iCoreControl.PictureChanged -= new EventHandler(this.onPictureChanged);
                            break;
                        case 1:                         //Template
                        case 2:                         //Page
                            this.iCoreControl.TemplateChanged -= new EventHandler(this.onTemplateChanged);
                            this.iCoreControl.OrnamentChanged -= new EventHandler(this.onOrnamentChanged);
                            this.iCoreControl.PictureChanged -= new EventHandler(this.onPictureChanged);
                            break;
                    }
                }
                this.iCoreControl = coreControl;
                this.iConnectionType = Type;
                // The Add item shows only while connected.
                this.menuItemAdd.Visible = coreControl != null; //dodawanie plikow do albumu

                if (this.iCoreControl != null)
                {
                    // Type 0 listens to PictureChanged only; types 1 and 2 listen to template,
                    // ornament and picture changes; any other type gets only GlobalCoreChanged.
                    this.iCoreControl.GlobalCoreChanged += new System.EventHandler(this.onGlobalCoreChanged);
                    switch (this.iConnectionType)
                    {
                        case 0:                         //Picture
                            this.iCoreControl.PictureChanged += new EventHandler(this.onPictureChanged);
                            break;
                        case 1:                         //Template
                        case 2:                         //Page
                            this.iCoreControl.TemplateChanged += new EventHandler(this.onTemplateChanged);
                            this.iCoreControl.OrnamentChanged += new EventHandler(this.onOrnamentChanged);
                            this.iCoreControl.PictureChanged += new EventHandler(this.onPictureChanged);
                            break;
                    }
                }

                // ReloadFromCore already rebinds, but the pool is then rebuilt, because menus and
                // drop handling are assigned per connection type when panels are created, and
                // rebound once more.
                this.ReloadFromCore(null);
                this.iGeneratePanelsList();
                this.RefreshControl();
                this.Invalidate();
            }
        }
        //-----     ---     -----      ---     -----
        private void contextMenuGlobal_Opening(object sender, CancelEventArgs e)
        {
            // The Add item's text follows the connection type each time the menu opens.
            switch (this.iConnectionType)
            {
                case 0:             //Picture
                    this.menuItemAdd.Text = MenuItemAdd_AddImages_Text;
                    break;
                case 1:             //Template
                    this.menuItemAdd.Text = MenuItemAdd_AddOrnaments_Text;
                    break;
                case 2:             //Page
                    this.menuItemAdd.Text = MenuItemAdd_AddPages_Text;
                    break;
                default:
                    this.menuItemAdd.Text = MenuItemAdd_Add_Text;
                    break;
            }
        }
        //-----     ---     -----      ---     -----
        public ToolStripMenuItem AddPictureByLbnSenderXMenuItem
        {
            // The designer hides this item and attaches no Click handler, so the host reaches it
            // through this property.
            get
            {
                return this.menuItemAddPictureByLbnSenderX;
            }
        }
        //-----     ---     -----      ---     -----
        private void contextPictureMenu_Opening(object sender, CancelEventArgs e)
        {
            // Rebuilt on each opening. With the two items added in the constructor the menu reads
            // Load, Preview, Edit, Print, Rotate, Duplicate, Delete; after removal and insertion
            // at 0, Duplicate comes first, or second after Load for type 4.
            this.contextMenuStripPicture.Items.Remove(menuItemPicture_Duplicate);

            // The designer's Copy and Decrease sub-items are replaced by one item whose text
            // depends on the type; both texts run increaseToolStripMenuItem_Click.
            this.menuItemPicture_Duplicate.DropDownItems.Clear();
            if (this.iConnectionType != 4)
            {
                this.menuItemPicture_Duplicate.DropDownItems.Add(MenuItemPicture_Duplicate_Copy_Text, null, new EventHandler(this.increaseToolStripMenuItem_Click));
                this.contextMenuStripPicture.Items.Insert(0, this.menuItemPicture_Duplicate);
            }
            else
            {
                this.menuItemPicture_Duplicate.DropDownItems.Add(MenuItemPicture_Duplicate_CopyToProject_Text, null, new EventHandler(this.increaseToolStripMenuItem_Click));
                this.contextMenuStripPicture.Items.Insert(1, this.menuItemPicture_Duplicate);
                // For type 4 the rotation items are disabled, and nothing in this control
                // enables them again.
                right90ToolStripMenuItem.Enabled = false;
                left90ToolStripMenuItem.Enabled = false;
                rotate180ToolStripMenuItem.Enabled = false;
            }
        }
        //-----     ---     -----      ---     -----
        private void contextTemplateMenu_Opening(object sender, CancelEventArgs e)
        {
            // Duplicate moves to index 4, giving Load, Preview, Edit, Print, Duplicate, Save as,
            // Send as, Delete, Unlock; hidden items still count in these positions. For type 4 it
            // keeps its place.
            if (this.iConnectionType != 4)
            {
                this.contextMenuStripTemplate.Items.Remove(menuItemTemplate_Duplicate);
                this.contextMenuStripTemplate.Items.Insert(4, this.menuItemTemplate_Duplicate);
            }
            // The three flags are copied in on every opening, so a change to them shows the next
            // time the menu opens.
            this.menuItemTemplate_SaveAs.Enabled = saveAsEnabled;
            this.menuItemTemplate_EditInPhotoshop.Enabled = openWithPhotoShopEnabled;
            this.menuItemTemplate_Unlock.Enabled = unlockEnabled;
        }

        /// <summary>
        /// Template Duplicate raises AddToListClick instead of copying an entry.
        /// </summary>
        private void copyToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            addToolStripMenuItem_Click(this, EventArgs.Empty);
        }
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedPage();
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            addToolStripMenuItem_Click(this, EventArgs.Empty);
        }

        private void deleteToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            DeleteSelectedPage();
        }

        //-----     ---     -----      ---     -----
        public event EventHandler DeletePageClick;
        /// <summary>
        /// Delete selected thumbnail. It is supplied only in project context. When called outside project nothing happens.
        /// </summary>
        public void DeleteSelectedPage()
        {
            // An out-of-range selection does nothing. After the removal iSelectedPicture is left
            // unchanged, and later readers check its range.
            if (this.iSelectedPicture < 0 || this.iSelectedPicture >= this.iFileDataList.Count)
                return;

            ThumbnailsOperations.TileRemove(this.iThumbnailBufor, ref this.iFileDataList, this.iSelectedPicture, 0, 1);

            this.RefreshControl();

            // Raised after the panels are rebound.
            if (this.DeletePageClick != null)
                this.DeletePageClick(this, EventArgs.Empty);
        }
        //-----     ---     -----      ---     -----
        private void increaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Passes the selected path to CopyTileFromPosition with position -1; nothing happens
            // without a valid selection.
            string path = this.SelectedFullPath;
            if (path == null)
                return;
            ThumbnailsOperations.CopyTileFromPosition(this.iThumbnailBufor, ref this.iFileDataList, path, null, false, -1);
            this.RefreshControl();
        }
        //-----     ---     -----      ---     -----
        private void decreaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Runs the same TileRemove call as DeleteSelectedPage but raises no event.
            if (this.iSelectedPicture < 0 || this.iSelectedPicture >= this.iFileDataList.Count)
                return;
            ThumbnailsOperations.TileRemove(this.iThumbnailBufor, ref this.iFileDataList, this.iSelectedPicture, 0, 1);
            this.RefreshControl();
        }
        //-----     ---     -----      ---     -----
        private void previewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.PreviewClick != null)
            {
                // The event args carry the selection and connection type; the other fields stay at
                // their defaults.
                ThumbnailEventArgs args = new ThumbnailEventArgs();
                args.SelectedNr = this.iSelectedPicture;
                args.SelectedFullPath = this.SelectedFullPath;
                args.ConnectionType = this.iConnectionType;
                this.PreviewClick(this, args);
            }
        }
        //-----     ---     -----      ---     -----
        public event EventHandler PreviewClick;

        //-----     ---     -----      ---     -----
        private void PhotoCorrectionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.PhotoCorrectionsClick != null)
            {
                ThumbnailEventArgs args = new ThumbnailEventArgs();
                args.SelectedNr = this.iSelectedPicture;
                args.SelectedFullPath = this.SelectedFullPath;
                args.ConnectionType = this.iConnectionType;
                this.PhotoCorrectionsClick(this, args);
            }
        }
        //-----     ---     -----      ---     -----
        public event EventHandler PhotoCorrectionsClick;
        //-----     ---     -----      ---     -----
        private void EditPhotoshopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.EditPhotoshopClick != null)
            {
                ThumbnailEventArgs args = new ThumbnailEventArgs();
                args.SelectedNr = this.iSelectedPicture;
                args.SelectedFullPath = this.SelectedFullPath;
                args.ConnectionType = this.iConnectionType;
                this.EditPhotoshopClick(this, args);
            }
        }
        //-----     ---     -----      ---     -----
        public event EventHandler EditPhotoshopClick;
        //-----     ---     -----      ---     -----

        private void menuItemTemplate_Unlock_Click(object sender, EventArgs e)
        {
            // Acts only while connected; the selected template is unlocked before UnlockClick is
            // raised with the menu's arguments.
            if (this.iCoreControl != null)
            {
                if (this.iCoreControl.SelectedTemplate != null)
                    this.iCoreControl.SelectedTemplate.IsLocked = false;
                if (this.UnlockClick != null)
                    this.UnlockClick(this, e);
            }
        }

        public event EventHandler UnlockClick;
        //-----     ---     -----      ---     -----
        private void sendToLabToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Type 0 raises sendToLabClick directly with the menu item as sender. Types 1 and 2
            // first show a report dialog, and only OK raises the event, with the dialog as sender.
            // Other types do nothing.
            switch (ConnectionType)
            {
                case 0:             //Picture
                    if (this.sendToLabClick != null)
                        this.sendToLabClick(sender, e);
                    break;
                case 1:             //Template
                    //Template - report popup
                    int count;
                    int i;
                    // Three slots for the most recent PicturesUsedOnList entries; unused slots
                    // stay empty strings.
                    string[] recents = { "", "", "" };

                    if (this.iCoreControl != null)
                    {
                        if (this.iCoreControl.SelectedTemplate != null)
                        {
                            count = this.iCoreControl.SelectedTemplate.PicturesUsedOnList.Count;
                            // Up to the last three PicturesUsedOnList entries are copied. Unused
                            // slots stay as empty strings. With 5 entries, indices 2, 3
                            // and 4 are taken.
                            if (count >= 3) i = count - 3; else i = 0;
                            int j = 0;
                            while (i < count)
                            {
                                recents[j] = this.iCoreControl.SelectedTemplate.PicturesUsedOnList[i];
                                i++; j++;
                            }
                        }
                    }
                    // This dereferences SelectedProject and both casts without any null check,
                    // even though the block above tests iCoreControl and SelectedTemplate.
                    ProjectReport report = new ProjectReport(System.IO.Path.GetTempPath(), recents,
                            this.iCoreControl.SelectedProject.ProjectName,
                            this.iCoreControl.SelectedProject.OwnerID,
                            ((this.iCoreControl as ZallefenCoreControl).SelectedProject as ZallefenProject).OwnerName,
                            this.iCoreControl.SelectedProject.CustomerName,
                            this.iCoreControl.SelectedProject.FairAddress,
                            this.iCoreControl.SelectedProject.LabNumber);

                    // The dialog is modal and owned by the form that hosts the bar.
                    if (report.ShowDialog(this.FindForm()) == DialogResult.OK)
                    {
                        if (this.sendToLabClick != null)
                            this.sendToLabClick(report, e);
                    }
                    report = null;

                    recents = null;
                    break;
                case 2:             //Page

                    //Book - report popup
                    int bookCount;
                    int k;
                    string[] recent = { "", "", "" };

                    if (this.iCoreControl != null)
                    {
                        if (this.iCoreControl.SelectedTemplate != null)
                        {
                            bookCount = this.iCoreControl.SelectedTemplate.PicturesUsedOnList.Count;
                            // Same last-three rule as the type 1 case: 5 entries give indexes 2, 3
                            // and 4.
                            if (bookCount >= 3) k = bookCount - 3; else k = 0;
                            int j = 0;
                            while (k < bookCount)
                            {
                                recent[j] = this.iCoreControl.SelectedTemplate.PicturesUsedOnList[k];
                                k++; j++;
                            }
                        }
                    }
                    ProjectReport bookReport = new ProjectReport(System.IO.Path.GetTempPath(), recent,
                            this.iCoreControl.SelectedProject.ProjectName,
                            this.iCoreControl.SelectedProject.OwnerID,
                            ((this.iCoreControl as ZallefenCoreControl).SelectedProject as ZallefenProject).OwnerName,
                            this.iCoreControl.SelectedProject.CustomerName,
                            this.iCoreControl.SelectedProject.FairAddress,
                            this.iCoreControl.SelectedProject.LabNumber);

                    if (bookReport.ShowDialog(this.FindForm()) == DialogResult.OK)
                    {
                        if (this.sendToLabClick != null)
                            this.sendToLabClick(bookReport, e);
                    }
                    bookReport = null;

                    recent = null;
                    break;
            }
        }
        //-----     ---     -----      ---     -----
        public event EventHandler sendToLabClick;

        //-----     ---     -----      ---     -----
        private void loadToWorkAreaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The sender is passed on: the menu item for a menu click, or the panel for a double
            // click.
            if (this.loadToWorkAreaClick != null)
                this.loadToWorkAreaClick(sender, e);
        }
        //-----     ---     -----      ---     -----
        /// <summary>
        /// Raised to load the selected thumbnail to the work area.
        /// </summary>
        public event EventHandler loadToWorkAreaClick;
        //-----     ---     -----      ---     -----
        private void pSDFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Both save handlers only relay the click, with the menu item as sender.
            if (this.saveTemplateAsPSDClick != null)
                this.saveTemplateAsPSDClick(sender, e);
        }
        //-----     ---     -----      ---     -----
        public event EventHandler saveTemplateAsPSDClick;
        //-----     ---     -----      ---     -----
        private void jPGFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.saveTemplateAsJPGClick != null)
                this.saveTemplateAsJPGClick(sender, e);
        }
        //-----     ---     -----      ---     -----
        public event EventHandler saveTemplateAsJPGClick;
        //-----     ---     -----      ---     -----
        private void addToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The sender becomes the bar itself, so handlers see the same sender whether Add or a
            // Duplicate item was used.
            if (this.AddToListClick != null)
                this.AddToListClick(this, e);
        }
        //-----     ---     -----      ---     -----
        public event EventHandler AddToListClick;
        //-----     ---     -----      ---     -----
        private void right90ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.iSelectedPicture < this.iFileDataList.Count && this.iSelectedPicture >= 0)
            {
                // A toggle: a second Right 90 on the same entry clears the flag. The whole cache
                // is then cleared, so thumbnails are loaded again, before SimpleRotate_Click is
                // raised.
                this.iFileDataList[this.iSelectedPicture].fr90 = !this.iFileDataList[this.iSelectedPicture].fr90;
                this.ReloadAllThumbnails();
                if (this.SimpleRotate_Click != null)
                    this.SimpleRotate_Click(this, e);
            }
        }
        //-----     ---     -----      ---     -----
        private void left90ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.iSelectedPicture < this.iFileDataList.Count && this.iSelectedPicture >= 0)
            {
                // Left 90 toggles fr270 in the same way.
                this.iFileDataList[this.iSelectedPicture].fr270 = !this.iFileDataList[this.iSelectedPicture].fr270;
                this.ReloadAllThumbnails();
                if (this.SimpleRotate_Click != null)
                    this.SimpleRotate_Click(this, e);
            }
        }
        //-----     ---     -----      ---     -----
        private void rotate180ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.iSelectedPicture < this.iFileDataList.Count && this.iSelectedPicture >= 0)
            {
                // This item, labelled Cancel in the designer, toggles fr180.
                this.iFileDataList[this.iSelectedPicture].fr180 = !this.iFileDataList[this.iSelectedPicture].fr180;
                this.ReloadAllThumbnails();
                if (this.SimpleRotate_Click != null)
                    this.SimpleRotate_Click(this, e);
            }
        }
        //-----     ---     -----      ---     -----
        private void flipHorizontalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // No FileData flag is changed here; the cache is cleared and SimpleRotate_Click
            // raised.
            if (this.iSelectedPicture < this.iFileDataList.Count && this.iSelectedPicture >= 0)
            {
                this.ReloadAllThumbnails();
                if (this.SimpleRotate_Click != null)
                    this.SimpleRotate_Click(this, e);
            }
        }
        //-----     ---     -----      ---     -----
        private void flipVerticalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.iSelectedPicture < this.iFileDataList.Count && this.iSelectedPicture >= 0)
            {
                this.ReloadAllThumbnails();
                if (this.SimpleRotate_Click != null)
                    this.SimpleRotate_Click(this, e);
            }
        }
        //-----     ---     -----      ---     -----
        public event EventHandler SimpleRotate_Click;
        //-----     ---     -----      ---     -----
        private void ThumbnailBar_MouseEnter(object sender, EventArgs e)
        {
            // Scrollers appear only when the strip is wider than the bar.
            if (this.ScrollerMax > 0)
            {
                if (this.LeftScroller != null)
                {
                    this.LeftScroller.Visible = true;
                }
                if (this.RightScroller != null)
                {
                    this.RightScroller.Visible = true;
                }
            }
        }
        //-----     ---     -----      ---     -----
        private void ThumbnailBar_MouseLeave(object sender, EventArgs e)
        {
            if (this.LeftScroller != null)
                this.LeftScroller.Visible = false;
            if (this.RightScroller != null)
                this.RightScroller.Visible = false;
        }
        //-----     ---     -----      ---     -----
        private void rotateToolStripMenuItem_MouseMove(object sender, MouseEventArgs e)
        {
            // Attached to the Rotate item only, so hovering it selects it and opens its drop-down,
            // with shortcut text hidden on the sub-items.
            ToolStripMenuItem tsm = sender as ToolStripMenuItem;
            if (tsm != null)
            {
                if (tsm != right90ToolStripMenuItem)
                {
                    tsm.Select();
                    if (tsm.HasDropDownItems == true)
                    {
                        tsm.DropDown.Visible = true;
                        foreach (ToolStripItem item in tsm.DropDownItems)
                        {
                            ToolStripMenuItem it = item as ToolStripMenuItem;
                            if (it != null)
                                it.ShowShortcutKeys = false;
                        }
                    }
                }
                else
                {
                    if (tsm.HasDropDownItems == true)
                    {
                        tsm.DropDown.Visible = false;
                    }
                }
            }
        }
        //-----     ---     -----      ---     -----
        #endregion
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IgnoreBlockStart()
        {
        }

        /// <summary>
        /// Lock, the timed Lock, Unlock and AutoLock all forward to the object given to
        /// SetNewSyncRoot. If none was given, or it is not an ILockable, the as cast yields null
        /// and the call throws NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Lock()
        {
            (this.iSyncRoot as ILockable).Lock();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Lock(int seconds, string context)
        {
            (this.iSyncRoot as ILockable).Lock(seconds, context);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unlock()
        {
            (this.iSyncRoot as ILockable).Unlock();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AutoLock AutoLock(int seconds, string context)
        {
            return (this.iSyncRoot as ILockable).AutoLock(seconds, context);
        }
        /// <summary>
        /// Replaces the object that the locking members forward to; no lock is taken or released
        /// here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetNewSyncRoot(object newSyncRoot)
        {
            this.iSyncRoot = newSyncRoot;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IgnoreBlockEnd()
        {
        }

        #region Dispose(bool disposing)


        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // The worker is stopped first so it can no longer post updates to a control being torn
            // down; clearing the cache reference also makes RefreshControl return at once.
            if (disposing)
            {
                if (this.iThumbnailBufor != null)
                { this.iThumbnailBufor.KillActualizationThread(); this.iThumbnailBufor = null; }
                // Each part is disposed and its field set to null; the scroller handlers check for
                // null.
                if (this.iScrollTimer != null)
                {
                    this.iScrollTimer.Dispose();
                    this.iScrollTimer = null;
                }
                if (this.RightScroller != null)
                {
                    this.RightScroller.Dispose();
                    this.RightScroller = null;
                }
                if (this.LeftScroller != null)
                {
                    this.LeftScroller.Dispose();
                    this.LeftScroller = null;
                }
                if (this.CursorPanel != null)
                {
                    this.CursorPanel.Dispose();
                    this.CursorPanel = null;
                }
                if (this.contextMenuStripPicture != null)
                {
                    this.contextMenuStripPicture.Dispose();
                    this.contextMenuStripPicture = null;
                }
                if (this.contextMenuStripTemplate != null)
                {
                    this.contextMenuStripTemplate.Dispose();
                    this.contextMenuStripTemplate = null;
                }
                if (this.contextMenuStripGlobal != null)
                {
                    this.contextMenuStripGlobal.Dispose();
                    this.contextMenuStripGlobal = null;
                }
                // The menus and timer were created with this container; it is disposed after the
                // explicit disposals.
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            // Called whatever the value of disposing.
            base.Dispose(disposing);
        }
        #endregion
    }
}
