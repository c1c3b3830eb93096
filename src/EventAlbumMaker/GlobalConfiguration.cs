/*
 * Keeps the program's settings as child elements of one XML root in a file beside the executable,
 * with one typed static property per setting. Initialize must run first: it loads the file, or
 * builds an empty Configuration root in memory when there is none, and any getter or setter before
 * it meets a null document. Getters read an element's text through GetValue and parse it, falling
 * back to the property's default when the element is missing or does not parse. Setters write the
 * text in invariant culture through SetValue, which saves the whole file each time. All document
 * access runs under one monitor, taken with a ten-second limit.
 */
using PelsaNex.Utils.Threading;
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using PelsaNex.Utils.Debugging;
using PelsaNex.Utils.Debugging.DebugHistory;

namespace EventAlbumMaker
{
    static internal class GlobalConfiguration
	{
		static private void IgnoreBlockStart() { }
		static private void Lock() { Monitor.Enter(iSyncRoot); }
		/// <summary>
		/// Waits up to the given seconds for the monitor and throws LockTimeoutException naming the
		/// context if it can't get it, so a stuck holder surfaces as an error instead of a hang.
		/// </summary>
		static private void Lock(Int32 seconds, String context)
		{
			if (!Monitor.TryEnter(iSyncRoot, TimeSpan.FromSeconds(seconds)))
				throw new LockTimeoutException("Lock timeout '" + context + "' in GlobalConfiguration");
		}
		static private void Unlock() { Monitor.Exit(iSyncRoot); }
        /// <summary>
        /// The monitor is taken before the AutoLock is built, so a timeout throws before there is
        /// any object to release; the using blocks below hand Unlock to it for the release.
        /// </summary>
        static private AutoLock AutoLock(Int32 seconds, String context) { Lock(seconds, context); return new AutoLock(Unlock); }

        /// <summary>
        /// StartupPath is the executable's folder, so the file location is fixed once per process;
        /// the default tool paths below build on AppDomain.BaseDirectory instead.
        /// </summary>
        static GlobalConfiguration()
		{
			iConfigFileName = Path.Combine(System.Windows.Forms.Application.StartupPath, "Lanbevia.config");
		}

		static public void Initialize()
		{
			using (AutoLock(10, "GlobalConfiguration.Initialize"))
			{
				// Calling Initialize again discards the in-memory document and rereads the file;
				// an XmlException from Load propagates out through the lock.
				iConfigXML = new XmlDocument();
				// A missing file is not created here: the root exists only in memory until the
				// first SetValue saves it.
				if (File.Exists(iConfigFileName))
					iConfigXML.Load(iConfigFileName);
				else
					iConfigXML.AppendChild(iConfigXML.CreateElement("Configuration"));
			}
        }

        /// <summary>
        /// Boolean.TryParse ignores case and surrounding spaces, so the "True" or "False" that
        /// SetValue writes reads back; an empty or missing element gives defReturn.
        /// </summary>
        static private bool GetBoolValue(string nodeName, Boolean defReturn)
        { bool value; return Boolean.TryParse(GetValue(nodeName) as string, out value) ? value : defReturn; }
        static private string GetStringValue(string nodeName, String defReturn)
        { return (GetValue(nodeName) as string) ?? defReturn; }
        /// <summary>
        /// With invariant culture and NumberStyles.Integer, "32" reads as 32 and "-5" as -5, but
        /// "3.5" or "1,000" fall back to defReturn.
        /// </summary>
        static private int GetInt32Value(string nodeName, Int32 defReturn)
        { int value; return Int32.TryParse(GetValue(nodeName) as string, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defReturn; }
        /// <summary>
        /// Enum.TryParse is case-sensitive here and also accepts a numeric string: "Metric" reads
        /// back the name SetValue writes, "metric" gives defReturn, and a number parses even when
        /// no member has that value.
        /// </summary>
        static private T GetEnumValue<T>(string nodeName, T defReturn) where T : struct
        { T value; return Enum.TryParse(GetValue(nodeName) as string, out value) ? value : defReturn; }
        static private object GetValue(string nodeName)
        {
            using (AutoLock(10, "GlobalConfiguration.GetValue"))
            {
                // The indexer returns the root's first child element with exactly that name, or
                // null; an element that is present but empty yields "", which GetStringValue
                // returns as is instead of its default.
                XmlElement node = iConfigXML.DocumentElement[nodeName];
                return node == null ? null : node.InnerText;
            }
        }
        /// <summary>
        /// Writes the node and saves the file at once, so a setting is kept even if the program
        /// ends abruptly.
        /// </summary>
        static private void SetValue(string nodeName, Object val)
        {
            using (AutoLock(10, "GlobalConfiguration.SetValue"))
            {
                XmlElement node = iConfigXML.DocumentElement[nodeName];
                if (node == null)
                    node = (XmlElement)iConfigXML.DocumentElement.AppendChild(iConfigXML.CreateElement(nodeName));
                // Convert.ToString with invariant culture writes values such as "32", "True" or an
                // enum member's name, which the getters parse back; a null value is written as "".
                node.InnerText = Convert.ToString(val, CultureInfo.InvariantCulture);
                // Saving inside the lock keeps another thread's change from interleaving with the
                // write. If Save throws, the changed node stays in memory and the exception
                // propagates.
                iConfigXML.Save(iConfigFileName);
            }
        }

        /// <summary>
        /// Each property reads and writes the element of its own name; the second argument is what
        /// the getter returns when that element is absent or does not parse.
        /// </summary>
        static public string LabolatoryInfo { get { return GetStringValue("LabolatoryInfo", ""); } set { SetValue("LabolatoryInfo", value); } }
        static public string SendingURL { get { return GetStringValue("SendingURL", ""); } set { SetValue("SendingURL", value); } }
        /// <summary>
        /// The default points to a script in the program's base directory, used until a path is
        /// stored.
        /// </summary>
        static public string AdobePhotoshopPath { get { return GetStringValue("AdobePhotoshopPath", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ImageEditor.sh")); } set { SetValue("AdobePhotoshopPath", value); } }
        static public string SenderPath { get { return GetStringValue("SenderPath", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LabSender.sh")); } set { SetValue("SenderPath", value); } }
        static public Boolean LayerEditAntialias { get { return GetBoolValue("LayerEditAntialias", true); } set { SetValue("LayerEditAntialias", value); } }
        static public Boolean AutoDropAutoBlending { get { return GetBoolValue("AutoDropAutoBlending", true); } set { SetValue("AutoDropAutoBlending", value); } }
        static public Int32 RegionSelectionTolerance { get { return GetInt32Value("RegionSelectionTolerance", 32); } set { SetValue("RegionSelectionTolerance", value); } }
        static public Int32 AutoDropTolerance { get { return GetInt32Value("AutoDropTolerance", 32); } set { SetValue("AutoDropTolerance", value); } }
        static public Boolean ShowDivideLine { get { return GetBoolValue("ShowDivideLine", true); } set { SetValue("ShowDivideLine", value); } }
        static public Boolean ShowRulers { get { return GetBoolValue("ShowRulers", true); } set { SetValue("ShowRulers", value); } }
        static public Boolean ShowSelectedLayerMarquee { get { return GetBoolValue("ShowSelectedLayerMarquee", true); } set { SetValue("ShowSelectedLayerMarquee", value); } }
        static public RulerUnits RulerUnits { get { return GetEnumValue("RulerUnits", RulerUnits.Metric); } set { SetValue("RulerUnits", value); } }
        static public Boolean AppWindowMaximized { get { return GetBoolValue("AppWindowMaximized", false); } set { SetValue("AppWindowMaximized", value); } }
        static public Int32 AppWindowLeft { get { return GetInt32Value("AppWindowLeft", 0); } set { SetValue("AppWindowLeft", value); } }
        static public Int32 AppWindowTop { get { return GetInt32Value("AppWindowTop", 0); } set { SetValue("AppWindowTop", value); } }
        static public Int32 AppWindowWidth { get { return GetInt32Value("AppWindowWidth", 0); } set { SetValue("AppWindowWidth", value); } }
        static public Int32 AppWindowHeight { get { return GetInt32Value("AppWindowHeight", 0); } set { SetValue("AppWindowHeight", value); } }
       
        static public string RecentAlbum1 { get { return GetStringValue("RecentAlbum1", ""); } set { SetValue("RecentAlbum1", value); } }
        static public string RecentAlbum2 { get { return GetStringValue("RecentAlbum2", ""); } set { SetValue("RecentAlbum2", value); } }
        static public string RecentAlbum3 { get { return GetStringValue("RecentAlbum3", ""); } set { SetValue("RecentAlbum3", value); } }
        static public string RecentAlbum4 { get { return GetStringValue("RecentAlbum4", ""); } set { SetValue("RecentAlbum4", value); } }
        static public string RecentAlbum5 { get { return GetStringValue("RecentAlbum5", ""); } set { SetValue("RecentAlbum5", value); } }
        static public Boolean ShowWelcomeScreenOnStartup { get { return GetBoolValue("ShowWelcomeScreenOnStartup", true); } set { SetValue("ShowWelcomeScreenOnStartup", value); } }
        static public string TemplateCat { get { return GetStringValue("TemplateCat", "Templates"); } set { SetValue("TemplateCat", value); } }
        static public string PictureCat { get { return GetStringValue("PictureCat", "Pictures"); } set { SetValue("PictureCat", value); } }
        static public string OrnamentCat { get { return GetStringValue("OrnamentCat", "Ornaments"); } set { SetValue("OrnamentCat", value); } }
        static public string OrnamentDIRCat { get { return GetStringValue("OrnamentDIRCat", "Ornaments"); } set { SetValue("OrnamentDIRCat", value); } }
        static public string ProjectCat { get { return GetStringValue("ProjectCat", "Project"); } set { SetValue("ProjectCat", value); } }
        static public Int32 WizardWidth { get { return GetInt32Value("WizardWidth", 300); } set { SetValue("WizardWidth", value); } }
        static public Int32 WizardHeight { get { return GetInt32Value("WizardHeight", 200); } set { SetValue("WizardHeight", value); } }
        static public Int32 WizardDPI { get { return GetInt32Value("WizardDPI", 300); } set { SetValue("WizardDPI", value); } }
        static public Int32 WizardUnit { get { return GetInt32Value("WizardUnit", 0); } set { SetValue("WizardUnit", value); } }
        static public String ExportAsJPGLastPath { get { return GetStringValue("ExportAsJPGLastPath", ""); } set { SetValue("ExportAsJPGLastPath", value); } }
        static public String UnlockProjectLastPath { get { return GetStringValue("UnlockProjectLastPath", ""); } set { SetValue("UnlockProjectLastPath", value); } }
        static public Boolean ExportAsJPGLastOverwrite { get { return GetBoolValue("ExportAsJPGLastOverwrite", false); } set { SetValue("ExportAsJPGLastOverwrite", value); } }
        static public Int32 ExportAsJPGLastQuality { get { return GetInt32Value("ExportAsJPGLastQuality", 90); } set { SetValue("ExportAsJPGLastQuality", value); } }
        static public Int32 ExportAsJPGThumbnailWidth { get { return GetInt32Value("ExportAsJPGThumbnailWidth", 640); } set { SetValue("ExportAsJPGThumbnailWidth", value); } }
        static public Int32 ExportAsJPGThumbnailHeight { get { return GetInt32Value("ExportAsJPGThumbnailHeight", 480); } set { SetValue("ExportAsJPGThumbnailHeight", value); } }
        static public String CurrentLanguage { get { return GetStringValue("CurrentLanguage", ""); } set { SetValue("CurrentLanguage", value); } }
        static public Boolean DemoStringVisible { get { return true; } set { } }
		static public LogLevel LogDetail { get { return GetEnumValue("LogDetail", LogLevel.Message); } set { SetValue("LogDetail", value); } }
		static public DebugHistory.DebugHistoryLogLevel DebugHistoryLogDetail { get { return GetEnumValue("DebugHistoryLogDetail", DebugHistory.DebugHistoryLogLevel.Normal); } set { SetValue("DebugHistoryLogDetail", value); } }

		static private void IgnoreBlockEnd() { }

        /// <summary>
        /// Guards iConfigXML in Initialize, GetValue and SetValue.
        /// </summary>
        static private Object					iSyncRoot			= new Object();
		static private String					iConfigFileName;
		static private XmlDocument				iConfigXML;
    } //GlobalConfiguration
} //EventAlbumMaker
