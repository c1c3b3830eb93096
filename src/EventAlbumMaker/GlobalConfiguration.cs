using PelsaNex.Utils.Threading;
using System;
using System.IO;
using System.Xml;
using PelsaNex.Utils.Debugging;
using PelsaNex.Utils.Debugging.DebugHistory;

namespace EventAlbumMaker
{
    /// <summary>
    /// Program-wide settings kept in one XML file. Lock and Unlock take a timeout in seconds and a
    /// context string, which lets concurrent reads and writes of the document be serialized.
    /// </summary>
    static internal class GlobalConfiguration
	{
		static private void IgnoreBlockStart() { }
		static private void Lock() { }
		static private void Lock(Int32 seconds, String context) { }
		static private void Unlock() { }
        static private AutoLock AutoLock(Int32 seconds, String context) { return null; }

        static GlobalConfiguration()
		{
			// The file lives next to the executable, so settings follow the install folder rather
			// than the user profile.
			iConfigFileName = Path.Combine(System.Windows.Forms.Application.StartupPath, "Lanbevia.config");
		}

		static public void Initialize()
		{
        }

        /// <summary>
        /// Each typed getter takes the value to return when its node is absent, so callers never
        /// have to handle a missing setting themselves.
        /// </summary>
        static private bool GetBoolValue(string nodeName, Boolean defReturn)
        { return true; }
        static private string GetStringValue(string nodeName, String defReturn)
        { return null; }
        static private int GetInt32Value(string nodeName, Int32 defReturn)
        { return 0; }
        static private object GetValue(string nodeName)
        { return null; }
        static private void SetValue(string nodeName, Object val)
        { }

        static public string LabolatoryInfo { get { return null; } set { } }
        static public string SendingURL { get { return null; } set { } }
        static public string AdobePhotoshopPath { get { return null; } set { } }
        static public string SenderPath { get { return null; } set { } }
        static public Boolean LayerEditAntialias { get { return true; } set { } }
        static public Boolean AutoDropAutoBlending { get { return true; } set { } }
        static public Int32 RegionSelectionTolerance { get { return 0; } set { } }
        static public Int32 AutoDropTolerance { get { return 0; } set { } }
        static public Boolean ShowDivideLine { get { return true; } set { } }
        static public Boolean ShowRulers { get { return true; } set { } }
        static public Boolean ShowSelectedLayerMarquee { get { return true; } set { } }
        static public RulerUnits RulerUnits { get { return default(RulerUnits); } set { } }
        static public Boolean AppWindowMaximized { get { return true; } set { } }
        static public Int32 AppWindowLeft { get { return 0; } set { } }
        static public Int32 AppWindowTop { get { return 0; } set { } }
        static public Int32 AppWindowWidth { get { return 0; } set { } }
        static public Int32 AppWindowHeight { get { return 0; } set { } }
       
        /// <summary>
        /// Five fixed slots make up the recent-albums list; adding a slot means adding a property
        /// here as well.
        /// </summary>
        static public string RecentAlbum1 { get { return null; } set { } }
        static public string RecentAlbum2 { get { return null; } set { } }
        static public string RecentAlbum3 { get { return null; } set { } }
        static public string RecentAlbum4 { get { return null; } set { } }
        static public string RecentAlbum5 { get { return null; } set { } }
        static public Boolean ShowWelcomeScreenOnStartup { get { return true; } set { } }
        static public string TemplateCat { get { return null; } set { } }
        static public string PictureCat { get { return null; } set { } }
        static public string OrnamentCat { get { return null; } set { } }
        static public string OrnamentDIRCat { get { return null; } set { } }
        static public string ProjectCat { get { return null; } set { } }
        static public Int32 WizardWidth { get { return 0; } set { } }
        static public Int32 WizardHeight { get { return 0; } set { } }
        static public Int32 WizardDPI { get { return 0; } set { } }
        static public Int32 WizardUnit { get { return 0; } set { } }
        static public String ExportAsJPGLastPath { get { return null; } set { } }
        static public String UnlockProjectLastPath { get { return null; } set { } }
        static public Boolean ExportAsJPGLastOverwrite { get { return true; } set { } }
        static public Int32 ExportAsJPGLastQuality { get { return 0; } set { } }
        static public Int32 ExportAsJPGThumbnailWidth { get { return 0; } set { } }
        static public Int32 ExportAsJPGThumbnailHeight { get { return 0; } set { } }
        static public String CurrentLanguage { get { return null; } set { } }
        static public Boolean DemoStringVisible { get { return true; } set { } }
		static public LogLevel LogDetail { get { return default(LogLevel); } set { } }
		static public DebugHistory.DebugHistoryLogLevel DebugHistoryLogDetail { get { return default(DebugHistory.DebugHistoryLogLevel); } set { } }

		static private void IgnoreBlockEnd() { }

        /// <summary>
        /// Created by its field initializer before the static constructor runs, so it is ready as a
        /// lock object for all later configuration access.
        /// </summary>
        static private Object					iSyncRoot			= new Object();
		static private String					iConfigFileName;
		static private XmlDocument				iConfigXML;
    } //GlobalConfiguration
} //EventAlbumMaker
