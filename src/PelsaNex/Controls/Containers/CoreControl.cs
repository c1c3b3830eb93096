using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml; //needed
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Drawing; //dla Picture Thumbnail
using System.Reflection;
using System.Runtime.CompilerServices;

using PelsaNex.Utils;
using PelsaNex.Utils.Threading;
using PelsaNex.Utils.Design;

namespace PelsaNex.Controls.Containers
{
    public partial class CoreControl : Component, ILockable
    {
        #region Fields (11)

        public cProject Project;
        public cTemplate Template;
        public cPicture Picture;
        public cOrnament Ornament;

        private const string iModuleName = "Containers.CoreControl";
        private ModuleData iThisModule;
        private object iSyncRoot; //zsynchronizowanie plikow//object ilockable 
        
        private string iTemplateCatName;
        private string iTemplateExtension;
        private List<string> iTemplateExtensionList;

        private string iPictureCatName;
        private string iPictureExtension;

        private string iOrnamentCatName;
        private string iOrnamentExtension;
        private List<string> iOrnamentExtensionList;

        private static bool iProjectExist = false;
        private static FileSystemWatcher iCoreWatcher;

        private System.ComponentModel.IContainer components;
        #endregion Fields

        #region Events (6)

        public event EventHandler TemplateChanged;
        public event EventHandler PictureChanged;
        public event EventHandler OrnamentChanged;

        public event IsEncryptionNeededDelegate IsEncryptionNeeded;
        public event EncryptAndSaveDelegate EncryptAndSave;
        #endregion Events

        #region P R O J E C T S F U N C T I O N S

        #region NESTED TYPES  (2)

        public enum iUnits
        {
            cm,
            inch
        }

        public class cProject
        {

            #region Fields (20)

            private string fVersion;
            private bool fProjectChanged;

            private string fProjectLastDir;

            private string fProjectName;
            private string fProjectDir;
            private string fProjectDescription;
            private bool fProjectResize;
            private string fProjectEmail;
            private string fProjectAuthor;
            private float fProjectWidth;
            private float fProjectHeight;
            private int fProjectDPI;
            private int fProjectUnits;
            private DateTime fProjectCreateTime;
            private DateTime fProjectLastModificationTime;

            #endregion Fields

            #region Constructors (1)

            public cProject()
            {
                fVersion = Application.ProductVersion;
            }

            #endregion Constructors

            #region Properties (15)

            public string Version
            {
                get { return fVersion; }
            }

            public bool ProjectChanged //dirty flag
            {
                get { return fProjectChanged; }
                set { fProjectChanged = value; }
            }

            public string ProjectLastDir
            {
                get { return fProjectLastDir; }
                set { fProjectLastDir = value; }
            }

            public string ProjectName
            {
                get { return fProjectName; }
                set { fProjectName = value; }
            }

            public string ProjectDir
            {
                get { return fProjectDir; }
                set { fProjectDir = value; }
            }

            public string ProjectDescription
            {
                get { return fProjectDescription; }
                set { fProjectDescription = value; }
            }

            public bool ProjectResize
            {
                get { return fProjectResize; }
                set { fProjectResize = value; }
            }

            public string ProjectEmail
            {
                get { return fProjectEmail; }
                set { fProjectEmail = value; }
            }

            public string ProjectAuthor
            {
                get { return fProjectAuthor; }
                set { fProjectAuthor = value; }
            }

            public float ProjectWidth
            {
                get { return fProjectWidth; }
                set
                {
                    fProjectWidth = value;
                }
            }

            public float ProjectHeight
            {
                get { return fProjectHeight; }
                set
                {
                    fProjectHeight = value;
                }
            }

            public int ProjectDPI
            {
                get { return fProjectDPI; }
                set
                {
                    fProjectDPI = value;
                }
            }

            public int ProjectUnits
            {
                get { return fProjectUnits; }
                set { fProjectUnits = value; }
            }

            public DateTime ProjectCreateTime
            {
                get { return fProjectCreateTime; }
                set { fProjectCreateTime = value; }
            }

            public DateTime ProjectLastModificationTime
            {
                get { return fProjectLastModificationTime; }
                set { fProjectLastModificationTime = value; }
            }

            #endregion Properties
        }

        #endregion NESTED TYPES

        #endregion P R O J E C T S F U N C T I O N S

        #region NESTED TYPES  (5)

        public enum iFileListFilters
        {
            All,
            NonUsed,
            Used,
            InProject,
            ExtFiles
        }
        public enum iOrderListFilters
        {
            User,
            NonUsedFirst,
            UsedFirst,
            Name,
            Time
        }

        [Serializable, Browsable(false)]
        public class FileData
        {
            #region FileListData Field Properties

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            private string fFilePath;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            private int fLpInGlobalList;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            private int fInUse;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            private bool fVisible;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            private bool fIsDeleted;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            private bool fNewInProject;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            private bool fExtFile;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            private List<string> fPicturesUsedOnList;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            private DateTime fCreateTime;

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            private bool fIsFileBackup;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            private string fFileBackupPath;

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public string FilePath
            {
                get { return fFilePath; }
                set { fFilePath = value; }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public int LpInGlobalList
            {
                get { return fLpInGlobalList; }
                set { fLpInGlobalList = value; }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public int InUse
            {
                get { return fInUse; }
                set { fInUse = value; }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool Visible
            {
                get { return fVisible; }
                set { fVisible = value; }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool IsDeleted
            {
                get { return fIsDeleted; }
                set { fIsDeleted = value; }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool NewInProject
            {
                get { return fNewInProject; }
                set { fNewInProject = value; }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool ExtFile
            {
                get { return fExtFile; }
                set { fExtFile = value; }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public List<string> PicturesUsedOnList
            {
                get { return fPicturesUsedOnList; }
                set { fPicturesUsedOnList = value; }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public DateTime CreateTime
            {
                get { return fCreateTime; }
                set { fCreateTime = value; }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool IsFileBackup
            {
                get { return fIsFileBackup; }
                set { fIsFileBackup = value; }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public string FileBackupPath
            {
                get { return fFileBackupPath; }
                set { fFileBackupPath = value; }
            }

            //flagi obrotu trzymane w elemencie listy
            internal cSingleElement Element = new cSingleElement();
            public bool fsec { get { return Element.fsec; } set { Element.fsec = value; } }
            public bool fr90 { get { return Element.fr90; } set { Element.fr90 = value; } }
            public bool fr180 { get { return Element.fr180; } set { Element.fr180 = value; } }
            public bool fr270 { get { return Element.fr270; } set { Element.fr270 = value; } }
            public int Rotation { get { return (fr90 ? 90 : 0) + (fr180 ? 180 : 0) + (fr270 ? 270 : 0); } }
            #endregion
        }

        #endregion NESTED TYPES

        #region NESTED TYPES  (1)

        public enum ReturnState
        {
            OK,
            Error
        }

        #endregion NESTED TYPES

        #region NESTED TYPES  (3)

        public class cSingleElement : IEquatable<cSingleElement>
        {
            #region Fields (16)

            public string fFile_Orginal_Path;        //np. sciezka do oryginalnego pliku na dysku
            public bool fIsFile_Backup;         //jezeli ramka jest zrobiona z backup'a i nie mozna jej zmodyfikowac(zapisac)
            public string fFile_Backup_Name;         //jezeli jest to backup to trzeba przechowac nazwe backup'a
            private string fFile_Name;                  //aktualna nazwa pliku po przekopiowaniu bez sciezek
            private string fEncryptedFile_Name;                  //encrypted file name, if the project content is encrypted

            private int fInUse;                         //ile razy item jest uzyty
            private int fInUsePrevious;                 //poprzedni stan item'a uzyte czased w projekcie
            private List<string> fPicturesUsedOnList;       //na jakiej stronie jest uzyty
            private List<string> fPicturesUsedOnListTemp;   //tymczasowe zestawienie 
            private DateTime fCreateTime;
            private DateTime fLastModificationTime;
            private bool fNewInProject;          //jezeli ramka jest nowa w projekcie
            private bool fIsDeleted;
            private bool fExtFile;
            public bool fsec, fr90, fr180, fr270;   //obrot
            public bool IsLocked;

            #endregion Fields

            #region Properties (16)

            public string File_Orginal_Path
            {
                get { return fFile_Orginal_Path; }
                set { fFile_Orginal_Path = value; }
            }

            public bool IsFile_Backup
            {
                get { return fIsFile_Backup; }
                set { fIsFile_Backup = value; }
            }

            public string File_Backup_Name
            {
                get { return fFile_Backup_Name; }
                set { fFile_Backup_Name = value; }
            }

            public string File_Name
            {
                get { return fFile_Name; }
                set { fFile_Name = value; }
            }

            public int InUse
            {
                get { return fInUse; }
                set { fInUse = value; }
            }

            public int InUsePrevious
            {
                get { return fInUsePrevious; }
                set { fInUsePrevious = value; }
            }

            public List<string> PicturesUsedOnList
            {
                get { return fPicturesUsedOnList; }
                set { fPicturesUsedOnList = value; }
            }

            public List<string> PicturesUsedOnListTemp
            {
                get { return fPicturesUsedOnListTemp; }
                set { fPicturesUsedOnListTemp = value; }
            }

            public DateTime CreateTime
            {
                get { return fCreateTime; }
                set { fCreateTime = value; }
            }

            public DateTime LastModificationTime
            {
                get { return fLastModificationTime; }
                set { fLastModificationTime = value; }
            }

            public bool NewInProject
            {
                get { return fNewInProject; }
                set { fNewInProject = value; }
            }

            public bool IsDeleted
            {
                get { return fIsDeleted; }
                set { fIsDeleted = value; }
            }

            public bool ExtFile
            {
                get { return fExtFile; }
                set { fExtFile = value; }
            }

            public string Flags //flagi obrotu w XML
            {
                get { return (fsec ? "fsec " : "") + (fr90 ? "fr90 " : "") + (fr180 ? "fr180 " : "") + (fr270 ? "fr270" : ""); }
                set { fsec = value.Contains("fsec"); fr90 = value.Contains("fr90"); fr180 = value.Contains("fr180"); fr270 = value.Contains("fr270"); }
            }
            #endregion Properties

            #region Constructors (1)

            public cSingleElement()
            {}

            #endregion Constructors

            #region Methods (2)

            public cSingleElement Clone()
            {
                return (cSingleElement)MemberwiseClone();
            }

            public bool Equals(cSingleElement other)
            {
                return File_Name.Equals(other.File_Name);
            }

            #endregion Methods
        }

        public class cElementsInfo
        {
            #region Fields (7)

            private string fProjectDir;
            private string fCatName;
            private List<string> fExtensionList;
            private int fInProject;
            private int fActive;
            private int fUsedInProject;
            private int fUsedInProjectAll;

            #endregion Fields

            #region Properties (7)

            public string ProjectDir
            {
                get { return fProjectDir; }
                set { fProjectDir = value; }
            }

            public string CatName
            {
                get { return fCatName; }
                set { fCatName = value; }
            }

            public List<string> ExtensionList
            {
                get { return fExtensionList; }
                set { fExtensionList = value; }
            }

            public int InProject
            {
                get { return fInProject; }
                set { fInProject = value; }
            }

            public int Active
            {
                get { return fActive; }
                set { fActive = value; }
            }

            public int UsedInProject
            {
                get { return fUsedInProject; }
                set { fUsedInProject = value; }
            }

            public int UsedInProjectAll
            {
                get { return fUsedInProjectAll; }
                set { fUsedInProjectAll = value; }
            }
            #endregion Properties
        }

        /// <summary>
        /// Template
        /// </summary>
        public class cTemplate
        {
            #region Events (2)

            public event EventHandler TemplateChanged;
            public event IsEncryptionNeededDelegate IsEncryptionNeeded;
            #endregion Events

            #region Fields (5)

            private CoreControl iCoreRef;

            public int ActiveTemplate;   //aktualnie wybrana ramka dla wszystkich stron (nie dotyczy WEType)
            public cElementsInfo Info;  //informacje o plikach ramek
            public List<cSingleElement> iTemplateList; //zawiera liste plikow ramek wczytanych do projektu
            private string fLastExtTemplateCat;         //ostatnio wybrany folder z ramkami

            [Browsable(false)]
            private List<FileData> iTemplateFileDataList;  //list with file data

            #endregion Fields

            #region Constructors (1)

            public cTemplate(CoreControl coreRef)
            {
                iTemplateList = new List<cSingleElement>();
                iCoreRef = coreRef;
            }

            #endregion Constructors

            #region Properties (5)

            public string LastExtTemplateCat
            {
                get { return fLastExtTemplateCat; }
                set { fLastExtTemplateCat = value; }
            }

            //numer (od 1) ramki aktualnie edytowanej, 0 gdy zadna
            public int TemplateInEditionNbr
            {
                get
                {
                    if (ActiveTemplate >= 0 && ActiveTemplate < iTemplateList.Count &&
                        iTemplateList[ActiveTemplate].InUse > 0)
                        return ActiveTemplate + 1;
                    return 0;
                }
            }

            public int TemplateInEditionPreviousNbr
            {
                get { return TemplateInEditionNbr > 1 ? TemplateInEditionNbr - 1 : 0; }
            }

            public string TemplateInEditionPath
            {
                get { return TemplateInEditionNbr > 0 ? InProjectFullPath(TemplateInEditionNbr - 1) : ""; }
            }

            public string TemplateInEditionPreviousPath
            {
                get { return TemplateInEditionPreviousNbr > 0 ? InProjectFullPath(TemplateInEditionPreviousNbr - 1) : ""; }
            }

            #endregion Properties

            #region Methods (22)

            //Private methods (1) 

            private bool IsFileNameAvailable(string FileName)
            {
                bool bReturn = true;
                foreach (cSingleElement item in iTemplateList)
                    if (item.File_Name == FileName)
                        bReturn = false;
                return bReturn;
            }

            //Public methods (18) 

            public string InProjectFullPath(int nr)
            {
                return Info.ProjectDir + "\\" + Info.CatName + "\\" + iTemplateList[nr].File_Name;
            }

            public void AddPicToActiveTemplate(string fileName)
            {
                using (iTemplateList[ActiveTemplate].AutoLock())
                {
                    iTemplateList[ActiveTemplate].PicturesUsedOnListTemp.Add(fileName);
                }
            }

            public void DeletePicFromActiveTemplate(string filePath)
            {
                using (iTemplateList[ActiveTemplate].AutoLock())
                {
                    iTemplateList[ActiveTemplate].PicturesUsedOnListTemp.Remove(filePath);
                }
            }
            
            public void CloseWithoutSaving(string filePath)
            {
                //Potrzebne również do odłączenia oczekujących wątków przy krytycznym błędzie

                cSingleElement lpTemplate =
                    TemplateInEditionNbr > 0 ?
                    iTemplateList[TemplateInEditionNbr - 1] : null;

                //Przywrócenie poprzedniej ramki (TemplateInEditionNbr zmieni się po tym ifie)
                if (lpTemplate != null)
                {
                    //ustaw poprzednia jako aktualna
                    ActiveTemplate = TemplateInEditionPreviousNbr > 0 ? TemplateInEditionPreviousNbr - 1 : 0;
                    //odlinkuj ramke jak by nie pole wymiany
                    lpTemplate.InUse--;
                    //ustaw poczatek pol tymczasowych na poprzednie wartosci
                    lpTemplate.PicturesUsedOnListTemp = lpTemplate.PicturesUsedOnList;
                }

                if (filePath.Length > 0)
                {
                    //usun ta ramke bo nie zmienila go na nowa to trzeba usunac
                    //a jak by co to juz mamy znak usunieta
                    cSingleElement lpCurrentTemplate = iTemplateList[ActiveTemplate];
                    if (lpCurrentTemplate.File_Orginal_Path == filePath)
                    {
                        lpCurrentTemplate.IsDeleted = true;
                    }
                }
            }
            
            public void Reset()
            {
                using (iTemplateList.AutoLock())
                {
                    //Set TemplateList
                    foreach (cSingleElement template in iTemplateList)
                    {
                        template.InUse = 0;
                        template.InUsePrevious = 0;
                        template.PicturesUsedOnList.Clear();
                        template.PicturesUsedOnListTemp.Clear();
                    }
                }

                ActiveTemplate = 0;
            }

            public void SetInUse(int nrPic)
            {
                ActiveTemplate = nrPic;
                iTemplateList[nrPic].InUse++;

                //tymczasowa lista sa aktualnie uzyte w stronach
                iTemplateList[nrPic].PicturesUsedOnListTemp = iTemplateList[nrPic].PicturesUsedOnList;
            }

            private bool iIsVisible(cSingleElement pic)
            {
                return
#if (DEVELOPER)
                    true;
#else
                    !pic.IsDeleted;
#endif
            }
            
            public void WriteToXml(XmlTextWriter xw)
            {
                const string TemplateListNodeName = "TemplateList";
                const string TemplateListElementName = "TemplateFile";

                List<CoreControl.cSingleElement> TemplateList = this.iTemplateList;
                Int32 visibleCount = TemplateList.Count(iIsVisible);

                xw.WriteStartElement(TemplateListNodeName);
                xw.WriteAttributeString("Count", visibleCount.ToString());

                foreach (CoreControl.cSingleElement template in TemplateList)
                {
                    if (iIsVisible(template))
                    {
                        xw.WriteStartElement(TemplateListElementName);

#if (DEVELOPER)
                        xw.WriteElementString("DeveloperInfoVisibility", template.IsDeleted.ToString()); //If template is not visible, i.e. marked for deletion, this field will be written to persistent storage for debugging reasons.
#endif
                        xw.WriteElementString("FileName", template.File_Name);
                        xw.WriteElementString("IsFile_Backup", template.IsFile_Backup ? "true" : "false");
                        xw.WriteElementString("File_Backup_Name", template.File_Backup_Name);
                        xw.WriteElementString("PicturesUsedOnList", string.Join("\n", template.PicturesUsedOnList));
                        xw.WriteElementString("NewInProject", template.NewInProject ? "true" : "false");
                        xw.WriteElementString("Flags", template.Flags);
                        const string iNode = "File_Orginal_Path";
                        xw.WriteElementString(iNode, Save.XML_encode(template.File_Orginal_Path));
                        xw.WriteEndElement();
                    }
                }

                xw.WriteEndElement();
            }

            public void ReadFromXml(XmlDocument xmlDoc)
            {
                const string TemplateListElementName = "TemplateFile";

                using (iTemplateList.AutoLock())
                {
                    iTemplateList.Clear();

                    foreach (XmlNode node in xmlDoc.GetElementsByTagName(TemplateListElementName))
                    {
                        cSingleElement template = new cSingleElement();
                        template.File_Name = node["FileName"] != null ? node["FileName"].InnerText : "";
                        template.IsFile_Backup = node["IsFile_Backup"] != null && node["IsFile_Backup"].InnerText == "true";
                        template.File_Backup_Name = node["File_Backup_Name"] != null ? node["File_Backup_Name"].InnerText : "";
                        template.PicturesUsedOnList = new List<string>();
                        if (node["PicturesUsedOnList"] != null)
                            template.PicturesUsedOnList.AddRange(node["PicturesUsedOnList"].InnerText.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
                        template.PicturesUsedOnListTemp = new List<string>(template.PicturesUsedOnList);
                        template.NewInProject = node["NewInProject"] != null && node["NewInProject"].InnerText == "true";
                        template.Flags = node["Flags"] != null ? node["Flags"].InnerText : "";
                        template.File_Orginal_Path = node["File_Orginal_Path"] != null ? node["File_Orginal_Path"].InnerText : "";
                        DateTime curTime = DateTime.Now;
                        template.CreateTime = curTime;
                        template.LastModificationTime = curTime;
                        template.IsDeleted = false;

                        iTemplateList.Add(template);
                    }
                }
            }
            
            public void Delete(int pos)
            {
                CoreControl.GlobalDelete(iTemplateList, Info, pos);
            }

            public void Delete(string fileName)
            {
                CoreControl.GlobalDelete(iTemplateList, Info, fileName);
            }
            
            public string GetTempFile(string fileName)
            {
                return GlobalGetTempFile(iTemplateList, Info, fileName);
            }

            public void Move(int from, int to)
            {
                CoreControl.GlobalMove(iTemplateList, Info, from, to);
            }

            public void Insert(int position, string filename)
            {
                iCoreRef.GlobalInsert(iTemplateList, Info, position, filename, iCoreRef.TemplateIsEncryptionNeeded());
            }

            public void AddAddedFile(string orginalPath)
            {
                GlobalAddAddedFile(iTemplateList, Info, orginalPath, iCoreRef.TemplateIsEncryptionNeeded());
            }

            public void ReplaceExt(string file, string newFile)
            {
                this.iCoreRef.GlobalExtReplace(this.iTemplateList, this.Info, file, newFile);
                if (this.TemplateChanged != null)
                    this.TemplateChanged(this, new EventArgs());
                iCoreRef.ForceTemplateChange();
            }

            public string Add(string file)
            {
                return iCoreRef.GlobalAdd(iTemplateList, Info, file, iCoreRef.TemplateIsEncryptionNeeded());
            }
            public void Add(string[] nTemplateList)
            {
                iCoreRef.GlobalAdd(iTemplateList, Info, nTemplateList, iCoreRef.TemplateIsEncryptionNeeded());
            }

            public void Copy(int pos)
            {
                CoreControl.GlobalCopy(iTemplateList, Info, pos);
            }
            public void CreateFileDataList()
            {
                List<FileData> templateFileDataList = new List<FileData>();

                foreach (cSingleElement item in iTemplateList)
                {
                    FileData fileData = new FileData();

                    fileData.FilePath = InProjectFullPath(iTemplateList.IndexOf(item));

                    fileData.LpInGlobalList = templateFileDataList.Count + 1;
                    fileData.PicturesUsedOnList = item.PicturesUsedOnList;
                    fileData.InUse = item.InUse;
                    fileData.Visible = iIsVisible(item);
                    fileData.IsDeleted = item.IsDeleted;
                    fileData.NewInProject = item.NewInProject;
                    fileData.ExtFile = item.ExtFile;
                    fileData.CreateTime = item.CreateTime;
                    fileData.Element = item;

                    fileData.IsFileBackup = item.IsFile_Backup;
                    if (fileData.IsFileBackup)
                        fileData.FileBackupPath = iCoreRef.Project.ProjectDir + @"\" + Save.DIR + @"\" + Save.BACKUP + @"\" + Info.CatName + @"\" + item.File_Backup_Name;

                    templateFileDataList.Add(fileData);
                }
                this.iTemplateFileDataList = templateFileDataList;
            }
            public void CreateFileDataList(CoreEventArgs args)
            {
                if (
                    (args.ForceReloadFilePaths != null)
                    ||
                    (args.ResetPosition == true))
                {
                    List<FileData> templateFileDataList = new List<FileData>();

                    foreach (cSingleElement item in iTemplateList)
                    {
                        if ((args.ForceReloadFilePaths != null) && (!args.ForceReloadFilePaths.Contains(item.File_Name))) continue;

                        FileData fileData = new FileData();

                        fileData.FilePath = InProjectFullPath(iTemplateList.IndexOf(item));

                        fileData.LpInGlobalList = templateFileDataList.Count + 1;
                        fileData.PicturesUsedOnList = item.PicturesUsedOnList;
                        fileData.InUse = item.InUse;
                        fileData.Visible = iIsVisible(item);
                        fileData.IsDeleted = item.IsDeleted;
                        fileData.NewInProject = item.NewInProject;
                        fileData.ExtFile = item.ExtFile;
                        fileData.CreateTime = item.CreateTime;
                        fileData.Element = item;

                        fileData.IsFileBackup = item.IsFile_Backup;
                        if (fileData.IsFileBackup)
                            fileData.FileBackupPath = iCoreRef.Project.ProjectDir + @"\" + Save.DIR + @"\" + Save.BACKUP + @"\" + Info.CatName + @"\" + item.File_Backup_Name;

                        templateFileDataList.Add(fileData);
                    }
                    this.iTemplateFileDataList = templateFileDataList;
                }
            }

            [Browsable(false)]
            public List<CoreControl.FileData> FileDataList
            {
                get
                {
                    return iTemplateFileDataList;
                }
            }
            #endregion Methods
        }

        public class cPicture
        {
            #region Events (2)

            public event EventHandler PictureChanged;
            public event IsEncryptionNeededDelegate IsEncryptionNeeded;

            #endregion Events

            #region Fields (10)

            private CoreControl iCoreRef;

            public cElementsInfo Info;  //informacje o folderze z ramek
            public List<cSingleElement> iPictureList;
            private string fLastExtPictureCat; //ostatnio wybrany folder z obrazkami
            private CoreControl.iFileListFilters fFileListFilter;  //Filter on Picture list
            private CoreControl.iOrderListFilters fFileListSort; //Filter on Picture list Order


            [Browsable(false)]
            private List<FileData> iPictureFileDataList;  //list with file data
            #endregion Fields

            #region Constructors (1)

            public cPicture(CoreControl coreRef)
            {
                iPictureList = new List<cSingleElement>();
                iCoreRef = coreRef;
            }

            #endregion Constructors

            #region Methods (26)

            //Private methods (6) 

            private bool IsFileNameAvailable(string FileName)
            {
                bool bReturn = true;
                foreach (cSingleElement item in iPictureList)
                    if (item.File_Name == FileName)
                        bReturn = false;
                return bReturn;
            }

            public void Reset()
            {
                using (iPictureList.AutoLock())
                {
                    //Set PictureList
                    foreach (cSingleElement image in iPictureList)
                    {
                        image.InUse = 0;
                        image.InUsePrevious = 0;
                        image.PicturesUsedOnList.Clear();
                        image.PicturesUsedOnListTemp.Clear();
                    }
                }
            }

            public void IncrementInUse(int nrPic)
            {
                //Zwieksz o 1 wylkorzystanie obrazka na strone
                iCoreRef.Template.iTemplateList[iCoreRef.Template.ActiveTemplate].PicturesUsedOnList.Add(nrPic.ToString());
            }

            public void DecrementInUse(int nrPic)
            {
                iCoreRef.Template.iTemplateList[iCoreRef.Template.ActiveTemplate].PicturesUsedOnList.Remove(nrPic.ToString());
            }

            public bool DecrementImage(string fileName)
            {
                //zmniejsz o 1 wykorzystanie obrazka z list na podanej pozycji
                bool result = false;

                foreach (cSingleElement item in iPictureList)
                    if (item.File_Name == fileName)
                    {
                        item.InUse--;
                        result = true;
                        break;
                    }

                return result;
            }

            private bool iIsVisible(cSingleElement pic)
            {
                return
#if (DEVELOPER)
                    true;
#else
                    !pic.IsDeleted;
#endif
            }

            //Public methods (17) 

            public void WriteToXml(XmlTextWriter xw)
            {
                const string PictureListNodeName = "PictureList";
                const string PictureListElementName = "PictureFile";

                List<CoreControl.cSingleElement> PictureList = this.iPictureList;
                Int32 visibleCount = PictureList.Count(iIsVisible);

                xw.WriteStartElement(PictureListNodeName);
                xw.WriteAttributeString("Count", visibleCount.ToString());

                foreach (CoreControl.cSingleElement picture in PictureList)
                {
                    if (iIsVisible(picture))
                    {
                        xw.WriteStartElement(PictureListElementName);

#if (DEVELOPER)
                        xw.WriteElementString("DeveloperInfoVisibility", picture.IsDeleted.ToString()); //If picture is not visible, i.e. marked for deletion, this field will be written to persistent storage for debugging reasons.
#endif
                        xw.WriteElementString("FileName", picture.File_Name);
                        xw.WriteElementString("IsFile_Backup", picture.IsFile_Backup ? "true" : "false");
                        xw.WriteElementString("File_Backup_Name", picture.File_Backup_Name);
                        xw.WriteElementString("PicturesUsedOnList", string.Join("\n", picture.PicturesUsedOnList));
                        xw.WriteElementString("NewInProject", picture.NewInProject ? "true" : "false");
                        xw.WriteElementString("Flags", picture.Flags);
                        const string iNode = "File_Orginal_Path";
                        xw.WriteElementString(iNode, Save.XML_encode(picture.File_Orginal_Path));
                        xw.WriteEndElement();
                    }
                }

                xw.WriteEndElement();
            }

            public void ReadFromXml(XmlDocument xmlDoc)
            {
                const string PictureListElementName = "PictureFile";

                using (iPictureList.AutoLock())
                {
                    iPictureList.Clear();

                    foreach (XmlNode node in xmlDoc.GetElementsByTagName(PictureListElementName))
                    {
                        cSingleElement picture = new cSingleElement();
                        picture.File_Name = node["FileName"] != null ? node["FileName"].InnerText : "";
                        picture.IsFile_Backup = node["IsFile_Backup"] != null && node["IsFile_Backup"].InnerText == "true";
                        picture.File_Backup_Name = node["File_Backup_Name"] != null ? node["File_Backup_Name"].InnerText : "";
                        picture.PicturesUsedOnList = new List<string>();
                        if (node["PicturesUsedOnList"] != null)
                            picture.PicturesUsedOnList.AddRange(node["PicturesUsedOnList"].InnerText.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
                        picture.PicturesUsedOnListTemp = new List<string>(picture.PicturesUsedOnList);
                        picture.NewInProject = node["NewInProject"] != null && node["NewInProject"].InnerText == "true";
                        picture.Flags = node["Flags"] != null ? node["Flags"].InnerText : "";
                        picture.File_Orginal_Path = node["File_Orginal_Path"] != null ? node["File_Orginal_Path"].InnerText : "";
                        DateTime curTime = DateTime.Now;
                        picture.CreateTime = curTime;
                        picture.LastModificationTime = curTime;
                        picture.IsDeleted = false;

                        iPictureList.Add(picture);
                    }
                }
            }

            public void Delete(int pos)
            {
                CoreControl.GlobalDelete(iPictureList, Info, pos);
            }

            public void Move(int from, int to)
            {
                CoreControl.GlobalMove(iPictureList, Info, from, to);
            }

            public void Insert(int position, string filename)
            {
                iCoreRef.GlobalInsert(iPictureList, Info, position, filename, Save.EncryptionOn(Info.ProjectDir));
            }

            public void Insert(int position, string[] fileNames)
            {
                iCoreRef.GlobalInsert(iPictureList, Info, position, fileNames, Save.EncryptionOn(Info.ProjectDir));
            }

            public void AddAddedFile(string orginalPath)
            {
                CoreControl.GlobalAddAddedFile(iPictureList, Info, orginalPath, Save.EncryptionOn(Info.ProjectDir));
            }

            public void Add(string file)
            {
                iCoreRef.GlobalAdd(iPictureList, Info, file, Save.EncryptionOn(Info.ProjectDir));
            }
            public void Add(string[] nPictureList)
            {
                iCoreRef.GlobalAdd(iPictureList, Info, nPictureList, Save.EncryptionOn(Info.ProjectDir));
            }

            public void Copy(int pos)
            {
                CoreControl.GlobalCopy(iPictureList, Info, pos);
            }
            public void CreateFileDataList()
            {
                List<FileData> pictureFileDataList = new List<FileData>();

                foreach (cSingleElement item in iPictureList)
                {
                    FileData fileData = new FileData();

                    fileData.FilePath = Info.ProjectDir + "\\" + Info.CatName + "\\" + item.File_Name;

                    fileData.LpInGlobalList = pictureFileDataList.Count + 1;
                    fileData.PicturesUsedOnList = item.PicturesUsedOnList;
                    fileData.InUse = item.InUse;
                    fileData.Visible = iIsVisible(item);
                    fileData.IsDeleted = item.IsDeleted;
                    fileData.NewInProject = item.NewInProject;
                    fileData.ExtFile = item.ExtFile;
                    fileData.CreateTime = item.CreateTime;
                    fileData.Element = item;


                    fileData.IsFileBackup = item.IsFile_Backup;
                    if (fileData.IsFileBackup)
                        fileData.FileBackupPath = iCoreRef.Project.ProjectDir + @"\" + Save.DIR + @"\" + Save.BACKUP + @"\" + Info.CatName + @"\" + item.File_Backup_Name;

                    pictureFileDataList.Add(fileData);
                }
                this.iPictureFileDataList = pictureFileDataList;
            }
            public void CreateFileDataList(CoreEventArgs args)
            {
                if (
                    (args.ForceReloadFilePaths != null)
                    ||(args.DisposeThumbnails == true) //reload in thumbnail mode
                    )
                {
                    List<FileData> pictureFileDataList = new List<FileData>();
                    Debug.ger("Inside Picture CreateFileDataList");

                    foreach (cSingleElement item in iPictureList)
                    {
                        if ((args.ForceReloadFilePaths != null) && (!args.ForceReloadFilePaths.Contains(item.File_Name))) continue;

                        FileData fileData = new FileData();
                        fileData.PicturesUsedOnList = item.PicturesUsedOnList;
                        fileData.InUse = item.InUse;
                        fileData.Visible = iIsVisible(item);
                        fileData.IsDeleted = item.IsDeleted;
                        fileData.NewInProject = item.NewInProject;
                        fileData.ExtFile = item.ExtFile;

                        fileData.FilePath = Info.ProjectDir + "\\" + Info.CatName + "\\" + item.File_Name;
                        fileData.LpInGlobalList = pictureFileDataList.Count + 1;
                        
                        fileData.IsFileBackup = item.IsFile_Backup;
                        if (fileData.IsFileBackup)
                            fileData.FileBackupPath = iCoreRef.Project.ProjectDir + @"\" + Save.DIR + @"\" + Save.BACKUP + @"\" + Info.CatName + @"\" + item.File_Backup_Name;

                        pictureFileDataList.Add(fileData);
                    }
                    this.iPictureFileDataList = pictureFileDataList;
                }
            }

            #endregion Methods

            #region Properties (5)
            public string LastExtPictureCat
            {
                get { return fLastExtPictureCat; }
                set { fLastExtPictureCat = value; }
            }

            public iFileListFilters FileListFilter
            {
                get { return fFileListFilter; }
                set { fFileListFilter = value; }
            }
            public iOrderListFilters FileListSort
            {
                get { return fFileListSort; }
                set { fFileListSort = value; }
            }

            [Browsable(false)]
            public List<CoreControl.FileData> FileDataList
            {
                get
                {
                    return iPictureFileDataList;
                }
            }

            #endregion
        }

        public class cOrnament
        {
            #region Events (2)
            public event EventHandler OrnamentChanged;
            public event IsEncryptionNeededDelegate IsEncryptionNeeded;
            #endregion Events

            #region Fields (9)

            private CoreControl iCoreRef;
            public cElementsInfo Info;  //informacje o folderze z ramek
            public List<cSingleElement> iOrnamentList;

            private CoreControl.iFileListFilters fFileListFilter;  //Filter on Ornament list
            private CoreControl.iOrderListFilters fFileListSort; //Filter on Ornament list Order
            private string fLastExtOrnamentCat; //ostatnio wybrany folder z ornamentami
            private string fOrnamentMainRootDirectory;//wskaz na root dir(theThemes\common\ornament)

            [Browsable(false)]
            private List<FileData> iOrnamentFileDataList;  //list with file data

            private List<CoreControl.cOrnament.DirTree> fOrnamentDirectoryTree; //drzewo katalogow z ornamentami

            #endregion Fields

            #region Constructors (1)

            public cOrnament(CoreControl coreRef)
            {
                iOrnamentList = new List<cSingleElement>();
                iCoreRef = coreRef;
            }
            #endregion Constructors

            #region Methods (25)

            #region Subclasses  (1)

            public class DirTree
            {
                #region Fields (4)
                public string DirName;
                public string DirPath;

                private static int curNestLevel = 0;
                private static int maxNestLevel = 3;

                public List<CoreControl.cOrnament.DirTree> SubDir;

                #endregion Fields

                #region Constructors (1)

                public DirTree()
                { }

                #endregion Constructors

                #region Methods (1)

                // Static methods (1) 

                public static void ExamineRootDir(List<CoreControl.cOrnament.DirTree> dirTree, string rootPath)
                {
                    if (Directory.Exists(rootPath))
                    {
                        DirectoryInfo rootDirInfo = new DirectoryInfo(rootPath);
                        foreach (DirectoryInfo dir in rootDirInfo.GetDirectories())
                        {
                            if (curNestLevel >= maxNestLevel)
                                return;

                            DirTree newDir = new DirTree();
                            newDir.DirName = dir.Name;
                            newDir.DirPath = rootPath + "\\" + dir.Name;
                            newDir.SubDir = new List<CoreControl.cOrnament.DirTree>();
                            dirTree.Add(newDir);

                            curNestLevel++;
                            ExamineRootDir(newDir.SubDir, rootPath + "\\" + dir.Name);
                            curNestLevel--;
                        }
                    }
                }

                #endregion Methods
            }

            #endregion Subclasses

            #region Properties (6)

            public iFileListFilters FileListFilter
            {
                get { return fFileListFilter; }
                set { fFileListFilter = value; }
            }
            
            public iOrderListFilters FileListSort
            {
                get { return fFileListSort; }
                set { fFileListSort = value; }
            }

            public string LastExtOrnamentCat
            {
                get { return fLastExtOrnamentCat; }
                set { fLastExtOrnamentCat = value; }
            }

            public string OrnamentMainRootDirectory
            {
                get { return fOrnamentMainRootDirectory; }
                set { fOrnamentMainRootDirectory = value; }
            }

            public List<CoreControl.cOrnament.DirTree> OrnamentDirectoryTree
            {
                get
                {
                    if (fOrnamentDirectoryTree == null && !string.IsNullOrEmpty(fOrnamentMainRootDirectory))
                    {
                        fOrnamentDirectoryTree = new List<CoreControl.cOrnament.DirTree>();
                        DirTree.ExamineRootDir(fOrnamentDirectoryTree, fOrnamentMainRootDirectory);
                    }
                    return fOrnamentDirectoryTree;
                }
            }

            #endregion Properties

            #region Public methods (15) 
            
            public void Reset()
            {
                using (iOrnamentList.AutoLock())
                {
                    //Set OrnamentList
                    foreach (cSingleElement image in iOrnamentList)
                    {
                        image.InUse = 0;
                        image.InUsePrevious = 0;
                        image.PicturesUsedOnList.Clear();
                        image.PicturesUsedOnListTemp.Clear();
                    }
                }
            }

            public void IncrementInUse(int nrPic)
            {
                //Zwieksz o 1 wylkorzystanie obrazka na strone
                if (nrPic >= 0 && iOrnamentList.Count > nrPic)
                    iOrnamentList[nrPic].InUse++;
            }

            public void DecrementInUse(int nrPic)
            {
                if (nrPic >= 0 && iOrnamentList.Count > nrPic)
                    iOrnamentList[nrPic].InUse--;
            }

            public bool DecrementOrnament(string fileName)
            {
                //zmniejsz o 1 wykorzystanie obrazka z list na podanej pozycji
                bool result = false;

                foreach (cSingleElement item in iOrnamentList)
                    if (item.File_Name == fileName)
                    {
                        item.InUse--;
                        result = true;
                        break;
                    }

                return result;
            }

            private bool iIsVisible(cSingleElement pic)
            {
                return
#if (DEVELOPER)
                    true;
#else
                    !pic.IsDeleted;
#endif
            }

            public void WriteToXml(XmlTextWriter xw)
            {
                #region Header
                const string OrnamentListNodeName = "OrnamentList";
                const string OrnamentListElementName = "OrnamentFile";

                List<CoreControl.cSingleElement> OrnamentList = this.iOrnamentList;
                Int32 visibleCount = OrnamentList.Count(iIsVisible);

                xw.WriteStartElement(OrnamentListNodeName);
                xw.WriteAttributeString("Count", visibleCount.ToString());
                #endregion Header
                foreach (CoreControl.cSingleElement ornament in OrnamentList)
                {
                    if (iIsVisible(ornament))
                    {
                        xw.WriteStartElement(OrnamentListElementName);

#if (DEVELOPER)
                        xw.WriteElementString("DeveloperInfoVisibility", ornament.IsDeleted.ToString()); //If ornament is not visible, i.e. marked for deletion, this field will be written to persistent storage for debugging reasons.
#endif
                        xw.WriteElementString("FileName", ornament.File_Name);
                        xw.WriteElementString("IsFile_Backup", ornament.IsFile_Backup ? "true" : "false");
                        xw.WriteElementString("File_Backup_Name", ornament.File_Backup_Name);
                        xw.WriteElementString("PicturesUsedOnList", string.Join("\n", ornament.PicturesUsedOnList));
                        xw.WriteElementString("NewInProject", ornament.NewInProject ? "true" : "false");
                        xw.WriteElementString("Flags", ornament.Flags);
                        const string iNode = "File_Orginal_Path";
                        xw.WriteElementString(iNode, Save.XML_encode(ornament.File_Orginal_Path));
                        xw.WriteEndElement();
                    }
                }

                xw.WriteEndElement();
            }

            public void ReadFromXml(XmlDocument xmlDoc)
            {
                const string OrnamentListElementName = "OrnamentFile";

                using (iOrnamentList.AutoLock())
                {
                    iOrnamentList.Clear();

                    foreach (XmlNode node in xmlDoc.GetElementsByTagName(OrnamentListElementName))
                    {
                        cSingleElement ornament = new cSingleElement();
                        ornament.File_Name = node["FileName"] != null ? node["FileName"].InnerText : "";
                        ornament.IsFile_Backup = node["IsFile_Backup"] != null && node["IsFile_Backup"].InnerText == "true";
                        ornament.File_Backup_Name = node["File_Backup_Name"] != null ? node["File_Backup_Name"].InnerText : "";
                        ornament.PicturesUsedOnList = new List<string>();
                        if (node["PicturesUsedOnList"] != null)
                            ornament.PicturesUsedOnList.AddRange(node["PicturesUsedOnList"].InnerText.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
                        ornament.PicturesUsedOnListTemp = new List<string>(ornament.PicturesUsedOnList);
                        ornament.NewInProject = node["NewInProject"] != null && node["NewInProject"].InnerText == "true";
                        ornament.Flags = node["Flags"] != null ? node["Flags"].InnerText : "";
                        ornament.File_Orginal_Path = node["File_Orginal_Path"] != null ? node["File_Orginal_Path"].InnerText : "";
                        DateTime curTime = DateTime.Now;
                        ornament.CreateTime = curTime;
                        ornament.LastModificationTime = curTime;
                        ornament.IsDeleted = false;

                        iOrnamentList.Add(ornament);
                    }
                }
            }
            
            public void Delete(int pos)
            {
                CoreControl.GlobalDelete(iOrnamentList, Info, pos);
            }

            public void Move(int from, int to)
            {
                CoreControl.GlobalMove(iOrnamentList, Info, from, to);
            }

            public void Insert(int position, string filename)
            {
                iCoreRef.GlobalInsert(iOrnamentList, Info, position, filename, Save.EncryptionOn(Info.ProjectDir));
            }

            public void Insert(int position, string[] fileNames)
            {
                iCoreRef.GlobalInsert(iOrnamentList, Info, position, fileNames, Save.EncryptionOn(Info.ProjectDir));
            }

            public void AddAddedFile(string orginalPath)
            {
                CoreControl.GlobalAddAddedFile(iOrnamentList, Info, orginalPath, Save.EncryptionOn(Info.ProjectDir));
            }

            public void Add(string file)
            {
                iCoreRef.GlobalAdd(iOrnamentList, Info, file, Save.EncryptionOn(Info.ProjectDir));
            }

            public void Add(string[] nOrnamentList)
            {
                iCoreRef.GlobalAdd(iOrnamentList, Info, nOrnamentList, Save.EncryptionOn(Info.ProjectDir));
            }

            public void Copy(int pos)
            {
                CoreControl.GlobalCopy(iOrnamentList, Info, pos);
            }

            private void AddFromMainRootDirectoryOrnaments()
            {
                Debug.enter();
                if (OrnamentDirectoryTree == null)
                {
                    Debug.exit();
                    return;
                }
                foreach (DirTree dir in OrnamentDirectoryTree)
                {
                    if (Directory.Exists(dir.DirPath))
                    {
                        FileInfo[] fiArray = Validation.GetFileList(
                            dir.DirPath, iCoreRef.Ornament.Info.ExtensionList);
                        foreach (FileInfo curFile in fiArray)
                        {
                            //jezeli nie bylo juz takiego obrazka dodanego to dodaj
                            if (!iOrnamentList.Exists(x => x.File_Name == curFile.Name))
                            {
                                Insert(iOrnamentList.Count, curFile.FullName);
                            }
                        }
                    }
                }
                Debug.exit();
            }

            private void ClearExtFilesFromOrnamentsList()
            {
                Debug.enter();
                List<cSingleElement> toDelete = new List<cSingleElement>();

                if (iOrnamentList != null && iOrnamentList.Count > 0)
                {
                    foreach (cSingleElement currEle in iOrnamentList)
                    {
                        string filePath = Info.ProjectDir + "\\" + Info.CatName + "\\" + currEle.File_Name + (Save.EncryptionOn(Info.ProjectDir) ? Save.ENCRYPTED : "");

                        if (currEle.ExtFile && !File.Exists(filePath))
                        {
                            toDelete.Add(currEle);
                        }
                    }
                }
                
                foreach (cSingleElement itemToDel in toDelete)
                {
                    Delete(iOrnamentList.IndexOf(itemToDel));
                }
                Debug.exit();
            }

            [Browsable(false)]
            public List<CoreControl.FileData> FileDataList
            {	
                get
                {
                    return iOrnamentFileDataList;
                }
            }
            public void CreateFileDataList()
            {
                List<FileData> ornamentFileDataList = new List<FileData>();
                ClearExtFilesFromOrnamentsList();

                foreach (cSingleElement item in iOrnamentList)
                {
                    FileData fileData = new FileData();

                    fileData.FilePath = Info.ProjectDir + "\\" + Info.CatName + "\\" + item.File_Name;

                    fileData.LpInGlobalList = ornamentFileDataList.Count + 1;
                    fileData.PicturesUsedOnList = item.PicturesUsedOnList;
                    fileData.InUse = item.InUse;
                    fileData.Visible = iIsVisible(item);
                    fileData.IsDeleted = item.IsDeleted;
                    fileData.NewInProject = item.NewInProject;
                    fileData.ExtFile = item.ExtFile;
                    fileData.CreateTime = item.CreateTime;
                    fileData.Element = item;

                    fileData.IsFileBackup = item.IsFile_Backup;
                    if (fileData.IsFileBackup)
                        fileData.FileBackupPath = iCoreRef.Project.ProjectDir + @"\" + Save.DIR + @"\" + Save.BACKUP + @"\" + Info.CatName + @"\" + item.File_Backup_Name;

                    ornamentFileDataList.Add(fileData);
                }

                this.iOrnamentFileDataList = ornamentFileDataList;
            }

            public void CreateFileDataList(CoreEventArgs args)
            {
                if (
                    (args.ForceReloadFilePaths != null)
                    || (args.DisposeThumbnails == true) //reload in thumbnail mode
                    )
                {
                    List<FileData> ornamentFileDataList = new List<FileData>();
                    ClearExtFilesFromOrnamentsList();

                    foreach (cSingleElement item in iOrnamentList)
                    {
                        if ((args.ForceReloadFilePaths != null) && (!args.ForceReloadFilePaths.Contains(item.File_Name))) continue;

                        FileData fileData = new FileData();

                        fileData.FilePath = Info.ProjectDir + "\\" + Info.CatName + "\\" + item.File_Name;
                        fileData.LpInGlobalList = ornamentFileDataList.Count + 1;
                        fileData.PicturesUsedOnList = item.PicturesUsedOnList;
                        fileData.InUse = item.InUse;
                        fileData.Visible = iIsVisible(item);
                        fileData.IsDeleted = item.IsDeleted;
                        fileData.NewInProject = item.NewInProject;
                        fileData.ExtFile = item.ExtFile;
                        fileData.CreateTime = item.CreateTime;
                        fileData.Element = item;

                        fileData.IsFileBackup = item.IsFile_Backup;
                        if (fileData.IsFileBackup)
                            fileData.FileBackupPath = iCoreRef.Project.ProjectDir + @"\" + Save.DIR + @"\" +
                                Save.BACKUP + @"\" + Info.CatName + @"\" + item.File_Backup_Name;

                        ornamentFileDataList.Add(fileData);
                    }

                    this.iOrnamentFileDataList = ornamentFileDataList;
                }  
            }
            #endregion

            #endregion Methods
        }

        public class CoreEventArgs : EventArgs
        {
            public bool ResetPosition;
            public bool ResetFileNamesListCurPosition;
            public string ForceReloadFilePaths;
            public bool CheckAndRemoveBadThumbnails;
            public bool DisposeThumbnails;
        }
        #endregion NESTED TYPES

        #region Constructors (2)

        static CoreControl()
        {
            iCoreWatcher = new FileSystemWatcher();
        }

        public CoreControl()
        {
            InitializeComponent();

            iSyncRoot = new object();

            iTemplateCatName = "Pages";
            iTemplateExtension = "psd, epf";
            iPictureCatName = "Pictures";
            iPictureExtension = "jpg, psd, gif, png, bmp";
            iOrnamentCatName = "Ornaments";
            iOrnamentExtension = "jpg, psd, gif, png, bmp";

            iTemplateExtensionList = iGetExtensionList(iTemplateExtension);
            iOrnamentExtensionList = iGetExtensionList(iOrnamentExtension);

            Project = new cProject();

            Template = new cTemplate(this);
            Template.Info = new cElementsInfo();
            Template.Info.CatName = iTemplateCatName;
            Template.Info.ExtensionList = iTemplateExtensionList;

            Picture = new cPicture(this);
            Picture.Info = new cElementsInfo();
            Picture.Info.CatName = iPictureCatName;
            Picture.Info.ExtensionList = iGetExtensionList(iPictureExtension);

            Ornament = new cOrnament(this);
            Ornament.Info = new cElementsInfo();
            Ornament.Info.CatName = iOrnamentCatName;
            Ornament.Info.ExtensionList = iOrnamentExtensionList;

            Template.TemplateChanged += onTemplateChanged;
            Picture.PictureChanged += onPictureChanged;
            Ornament.OrnamentChanged += onOrnamentChanged;
        }

        #endregion Constructors

        //zamiana "jpg, psd" na liste rozszerzen ".jpg", ".psd"
        private List<string> iGetExtensionList(string extList)
        {
            List<string> result = new List<string>();
            if (string.IsNullOrEmpty(extList))
                return result;

            foreach (string ext in extList.Split(','))
            {
                string trimmed = ext.Trim().ToLower();
                if (trimmed.Length > 0)
                    result.Add("." + trimmed.TrimStart('.'));
            }
            return result;
        }

        #region Properties (1)

        #region VCS PROPERTIES 
        
        [DefaultValue("Pages")]
        [Category("Files")]
        public string TemplateCatName
        {
            get { return iTemplateCatName; }
            set { iTemplateCatName = value; }
        }
       
        [DefaultValue("psd, epf")]
        [Category("Files")]
        public string TemplateExtension
        {
            get { return iTemplateExtension; }
            set { iTemplateExtension = value; }
        }

        [DefaultValue("Pictures")]
        [Category("Files")]
        public string PictureCatName
        {
            get { return iPictureCatName; }
            set { iPictureCatName = value; }
        }
        [DefaultValue("jpg, psd, gif, png, bmp")]
        [Category("Files")]
        public string PictureExtension
        {
            get { return iPictureExtension; }
            set { iPictureExtension = value; }
        }

        [DefaultValue("Ornaments")]
        [Category("Files")]
        public string OrnamentCatName
        {
            get { return iOrnamentCatName; }
            set { iOrnamentCatName = value; }
        }
        [DefaultValue("jpg, psd, gif, png, bmp")]
        [Category("Files")]
        public string OrnamentExtension
        {
            get { return iOrnamentExtension; }
            set { iOrnamentExtension = value; }
        }

        #endregion VCS PROPERTIES
        #endregion Properties

        
        #region NESTED TYPES  (4)

        #region online prop compare
      
        private class PropertyComparer<T> : IComparer<T>
        {
            private PropertyInfo propInfo;

            public PropertyComparer(string propertyName)
            {
                propInfo = typeof(T).GetProperty(propertyName);
            }

            #region IComparer<T> Members
            public int Compare(T x, T y)
            {
                IComparable xValue = (IComparable)propInfo.GetValue(x, null);
                IComparable yValue = (IComparable)propInfo.GetValue(y, null);

                return xValue.CompareTo(yValue);
            }
            #endregion
        }

        #endregion online prop compare

        #endregion NESTED TYPES

        #region MANIPULATION FUNCTIONS

        #region Methods (29)

        //Static methods (10) 

        public static void GlobalDelete(List<CoreControl.cSingleElement> SingleElementList, cElementsInfo Info, int pos)
        {
            using (Info.AutoLock())
            using (SingleElementList.AutoLock())
            {
                string path = Info.ProjectDir + @"\" + Info.CatName + @"\" + SingleElementList[pos].File_Name;
                if (Save.EncryptionOn(Info.ProjectDir)) path += Save.ENCRYPTED;
                if (File.Exists(path))
                    SingleElementList[pos].IsDeleted = true;
            }
        }

        public static void GlobalDelete(List<CoreControl.cSingleElement> SingleElementList, cElementsInfo Info, string fileName)
        {
            int pos = SingleElementList.FindIndex(x => x.File_Name.Equals(Path.GetFileName(fileName)));

            using (Info.AutoLock())
            using (SingleElementList.AutoLock())
            {
                if (pos != Save.NOT_FOUND)
                {
                    string path = Info.ProjectDir + @"\" + Info.CatName + @"\" + SingleElementList[pos].File_Name;
                    if (Save.EncryptionOn(Info.ProjectDir)) path += Save.ENCRYPTED;
                    if (File.Exists(path))
                        File.Delete(path);
                    SingleElementList[pos].IsDeleted = true;
                }
            }
        }

        public static string GlobalGetTempFile(List<CoreControl.cSingleElement> SingleElementList, cElementsInfo Info, string fileName)
        {
            string result;
            using (Info.AutoLock())
            using (SingleElementList.AutoLock())
            {
                string orginalPath = Save.GetBackupPath(SingleElementList, Info, fileName);

                if (Save.EncryptionOn(Info.ProjectDir)) orginalPath += Save.ENCRYPTED;
                result = File.Exists(orginalPath) ? orginalPath : Validation_Main.PlaceholderPicture;
            }
            return result;
        }

        public static void GlobalMove(List<CoreControl.cSingleElement> SingleElementList, cElementsInfo Info, int from, int to)
        {
            using (Info.AutoLock())
            using (SingleElementList.AutoLock())
            {
                SingleElementList.Move(from, to);
            }
        }

        private static bool IsFileNameAvailable(CoreControl.cElementsInfo Info, string FileName)
        {
            return !File.Exists(Info.ProjectDir + @"\" + Info.CatName + @"\" + FileName);
        }

        public void GlobalInsert(List<CoreControl.cSingleElement> SingleElementList, cElementsInfo Info, int position, string filename, bool encryptFile)
        {
            CoreControl.cSingleElement item = new CoreControl.cSingleElement();

            Uri filenameUriConverter = new Uri(filename);
            string path = filenameUriConverter.LocalPath;
            string fileName = Path.GetFileName(path);

            item.File_Name = fileName;

            string sourceDIR = Path.GetDirectoryName(path);

            using (Info.AutoLock())
            using (SingleElementList.AutoLock())
            {
                if (File.Exists(path))
                {
                    Save.Copy2Directory(
                        path,
                        Project.ProjectDir + @"\" + Info.CatName,
                        encryptFile);
                    Save.Copy2Directory(
                        path,
                        Project.ProjectDir + @"\" + Save.DIR + @"\" + Save.BACKUP + @"\" + Info.CatName
                        + @"\" + fileName, encryptFile
                    );
                    item.File_Orginal_Path = sourceDIR + @"\" + fileName;
                    item.NewInProject = true;
                }
                item.IsFile_Backup = false;
                item.File_Backup_Name = "";

                item.InUse = 0;
                item.InUsePrevious = 0;
                item.PicturesUsedOnList = new List<string>();
                item.PicturesUsedOnListTemp = new List<string>();
                DateTime curTime = DateTime.Now;
                item.CreateTime = curTime;
                item.LastModificationTime = curTime;
                item.IsDeleted = false;
                item.ExtFile = sourceDIR != (Project.ProjectDir + @"\" + Info.CatName);

                SingleElementList.Insert(position, item);
                Info.InProject = SingleElementList.Count;

                if (SingleElementList == Template.iTemplateList)   //obrazki i ozdoby nie ruszaja aktywnej ramki
                {
                    if (Template.TemplateInEditionNbr == 0)
                    {
                        Template.ActiveTemplate = position;
                    }
                    else
                    {
                        //jezeli jest wjechane na dana strone to dodaj nowa pozycje i ruszamy o jedna pozycje dalej
                        Template.ActiveTemplate = position + 1;
                    }
                }
            }
        }

        public void GlobalInsert(List<CoreControl.cSingleElement> SingleElementList, cElementsInfo Info, int position, string[] fileNames, bool encryptFile)
        {
            foreach (string entry in fileNames)
            {
                Uri filenameUriConverter = new Uri(entry);
                string filename = filenameUriConverter.LocalPath;

                Debug.ger("insert file "+filename);

                GlobalInsert(SingleElementList, Info, position, filename, encryptFile);
                position++;
            }
        }

        public static void GlobalAddAddedFile(List<CoreControl.cSingleElement> SingleElementList, cElementsInfo Info, string orginalPath, bool isEncryptionNeeded)
        {
            using (Info.AutoLock())
            using (SingleElementList.AutoLock())
            {
                string fileName = Path.GetFileName(orginalPath);
                int index = SingleElementList.FindIndex(x => x.File_Name.Equals(fileName));
                string workCopyFilePath = Info.ProjectDir + @"\" + Info.CatName + @"\" + fileName + (isEncryptionNeeded ? Save.ENCRYPTED : "");
                if ((index != Save.NOT_FOUND) && (File.Exists(workCopyFilePath)))
                {
                    string backupOrginalFilePath =
                        Info.ProjectDir + @"\" + Save.DIR + @"\" + Save.BACKUP + @"\" +
                        Info.CatName + @"\" + Path.GetFileName(orginalPath) + (isEncryptionNeeded ? Save.ENCRYPTED : "");  //zostanie wyniesien do BACKUP
                    string backup_ext = Path.GetExtension(fileName).TrimStart('.');
                    string nameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(fileName);
                    string cTime = DateTime.Now.ToString(Const.File.TimePrecisionExtension);
                    string backup_FileName = nameWithoutExt + @"_" +
                    cTime + Const.File.VCSUniqueFileNameAppender + SingleElementList[index].File_Name.GetHashCode() + @"." + backup_ext;

                    File.Move(workCopyFilePath, backupOrginalFilePath);
                    File.Move(orginalPath, workCopyFilePath);

                    File.SetAttributes(backupOrginalFilePath, FileAttributes.Normal); //move leave it as ReadOnly :/
                    File.SetAttributes(workCopyFilePath, FileAttributes.Normal);

                    File.Move(backupOrginalFilePath,
                        Info.ProjectDir + @"\" + Save.DIR + @"\" + Save.BACKUP + @"\" + Info.CatName + @"\" +
                        backup_FileName
                        + (isEncryptionNeeded ? Save.ENCRYPTED : ""));
                    SingleElementList[index].IsFile_Backup = true;

                    SingleElementList[index].File_Backup_Name = backup_FileName;
                    SingleElementList[index].File_Orginal_Path = orginalPath;
                }
            }
        }

        //--- Add existing file, operations only on string[] 

        //Add zwraca pusty string gdy dodam nowy element, sciezke elementu gdy element jest juz trzymany w tablicy

        public string GlobalAdd(List<CoreControl.cSingleElement> SingleElementList, cElementsInfo Info, string file, bool encryptFile)
        {
            string returnIfFilenameExist = "";
            foreach (cSingleElement item in SingleElementList)
            {
                if (item.File_Name == Path.GetFileName(file))
                {
                    returnIfFilenameExist = Info.CatName + "\\" + item.File_Name;
                    break;
                }
            }
            if (returnIfFilenameExist == "") //wykonaj actual Add
            {
                string dir = Path.GetDirectoryName(file);
                Debug.ger("Adding file " + file + " while project dir is " + Project.ProjectDir);

                using (SingleElementList.AutoLock())
                {
                    if (file.Length > 0)
                    {
                        Uri filenameUriConverter = new Uri(file);
                        string path = filenameUriConverter.LocalPath;

                        string fileName = Path.GetFileName(path);

                        string sourceDIR = Path.GetDirectoryName(path);

                        Save.Copy2Directory(path,
                            Project.ProjectDir + @"\" + Info.CatName, encryptFile);

                        cSingleElement item = new cSingleElement();
                        item.File_Orginal_Path = dir + @"\" + fileName;
                        item.File_Name = fileName;
                        item.IsFile_Backup = false;
                        item.File_Backup_Name = "";

                        item.InUse = 0;
                        item.InUsePrevious = 0;
                        item.PicturesUsedOnList = new List<string>();
                        item.PicturesUsedOnListTemp = new List<string>();
                        DateTime curTime = DateTime.Now;
                        item.CreateTime = curTime;
                        item.LastModificationTime = curTime;
                        item.IsDeleted = false;
                        item.NewInProject = true;
                        item.ExtFile = sourceDIR != (Project.ProjectDir + @"\" + Info.CatName);

                        Info.InProject = SingleElementList.Count + 1;
                        if (SingleElementList.Count <= 0 && SingleElementList == Template.iTemplateList)
                        {
                            SingleElementList.Add(item);
                            Template.ActiveTemplate = 0;
                        }
                        else
                        {
                            //only add item, but dont change 
                            SingleElementList.Add(item);
                        }
                    }
                    return returnIfFilenameExist;
                }
            }
            return returnIfFilenameExist;
        }

        public void GlobalAdd(List<CoreControl.cSingleElement> SingleElementList, cElementsInfo Info, string[] files, bool encryptFile)
        {
            foreach (string item in files)
            {
                this.GlobalAdd(SingleElementList, Info, item, encryptFile);
            }
        }

        public static void GlobalCopy(List<CoreControl.cSingleElement> SingleElementList, cElementsInfo Info, int pos)
        {
            using (Info.AutoLock())
            using (SingleElementList.AutoLock())
            {
                string enc = Save.EncryptionOn(Info.ProjectDir) ? Save.ENCRYPTED : "";
                string catDir = Info.ProjectDir + @"\" + Info.CatName + @"\";
                string backupDir = Info.ProjectDir + @"\" + Save.DIR + @"\" + Save.BACKUP + @"\" + Info.CatName + @"\";
                string name = SingleElementList[pos].File_Name;
                string clone = name;
                //kolejna wolna nazwa: a[CLONE].jpg, a[CLONE][CLONE].jpg...
                do
                    clone = Path.GetFileNameWithoutExtension(clone) + "[CLONE]" + Path.GetExtension(name);
                while (File.Exists(catDir + clone + enc) || SingleElementList.Exists(x => x.File_Name == clone));

                SingleElementList.Insert(pos,
                    new cSingleElement
                    {
                        File_Orginal_Path = SingleElementList[pos].File_Orginal_Path,
                        IsFile_Backup = false,
                        File_Backup_Name = "",
                        File_Name = clone,

                        InUse = 0,
                        PicturesUsedOnList = new List<string>(),
                        PicturesUsedOnListTemp = new List<string>(),
                        CreateTime = DateTime.Now,
                        LastModificationTime = DateTime.Now
                    }
                   );
                Info.InProject = SingleElementList.Count;

                Save.CopyFile(catDir + name + enc, catDir + clone + enc);
                if (File.Exists(backupDir + name + enc))
                    Save.CopyFile(backupDir + name + enc, backupDir + clone + enc);
            }
        }

        public void GlobalExtReplace(List<CoreControl.cSingleElement> SingleElementList, cElementsInfo Info, string file, string newFile)
        {
        }

        #endregion Methods

        #region Methods (12)

        private CoreControl.ReturnState iLoadProjectFromXml(string file)
        {
            if (!File.Exists(file))
            {
                //nowy projekt: katalogi i pusty plik projektu
                Project.ProjectCreateTime = DateTime.Now;
                foreach (cElementsInfo info in new[] { Template.Info, Picture.Info, Ornament.Info })
                    Directory.CreateDirectory(Project.ProjectDir + @"\" + info.CatName);
                this.iSaveProjectToXml(file);
            }
            else
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.Load(file);
                    XmlElement p = doc.DocumentElement["Project"];
                    Version fileVersion = new Version(doc.DocumentElement.GetAttribute("Version"));
                    if (fileVersion > new Version(Project.Version))
                    {
                        MessageBox.Show(Get_ProjectOldVersion_ErrorMessage(fileVersion.ToString(), Project.Version), ProjectVersion_ErrorMessage);
                        return CoreControl.ReturnState.Error;
                    }
                    Project.ProjectName = p["Name"].InnerText;
                    Project.ProjectDescription = p["Description"].InnerText;
                    Project.ProjectAuthor = p["Author"].InnerText;
                    Project.ProjectEmail = p["Email"].InnerText;
                    Project.ProjectWidth = float.Parse(p["Width"].InnerText, System.Globalization.CultureInfo.InvariantCulture);
                    Project.ProjectHeight = float.Parse(p["Height"].InnerText, System.Globalization.CultureInfo.InvariantCulture);
                    Project.ProjectDPI = int.Parse(p["DPI"].InnerText);
                    Project.ProjectUnits = int.Parse(p["Units"].InnerText);
                    Project.ProjectResize = p["Resize"].InnerText == "true";
                    Project.ProjectCreateTime = DateTime.ParseExact(p["CreateTime"].InnerText, Const.File.XMLTimePrecision, System.Globalization.CultureInfo.InvariantCulture);
                    Project.ProjectLastModificationTime = DateTime.ParseExact(p["LastModificationTime"].InnerText, Const.File.XMLTimePrecision, System.Globalization.CultureInfo.InvariantCulture);
                    Template.ReadFromXml(doc);
                    Picture.ReadFromXml(doc);
                    Ornament.ReadFromXml(doc);
                }
                catch (Exception ex)
                {
                    Debug.ger(ex.ToString());
                    MessageBox.Show(ProjectFile_ErrorMessage);
                    return CoreControl.ReturnState.Error;
                }
            }
            Template.Info.InProject = Template.iTemplateList.Count;
            Picture.Info.InProject = Picture.iPictureList.Count;
            Ornament.Info.InProject = Ornament.iOrnamentList.Count;
            iProjectExist = true;
            this.CoreWatcher_WatchProjectDir(Project.ProjectDir);
            return CoreControl.ReturnState.OK;
        }

        private void iSaveProjectToXml(string file)
        {
            CoreWatcher_OFF();
            try
            {
                using (XmlTextWriter xw = new XmlTextWriter(file, System.Text.Encoding.UTF8))
                {
                    xw.Formatting = Formatting.Indented;
                    xw.WriteStartDocument();
                    xw.WriteStartElement("Evnedex");
                    xw.WriteAttributeString("Version", Project.Version);
                    xw.WriteStartElement("Project");
                    xw.WriteElementString("Name", Project.ProjectName);
                    xw.WriteElementString("Description", Project.ProjectDescription ?? "");
                    xw.WriteElementString("Author", Project.ProjectAuthor ?? "");
                    xw.WriteElementString("Email", Project.ProjectEmail ?? "");
                    xw.WriteElementString("Width", Project.ProjectWidth.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    xw.WriteElementString("Height", Project.ProjectHeight.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    xw.WriteElementString("DPI", Project.ProjectDPI.ToString());
                    xw.WriteElementString("Units", Project.ProjectUnits.ToString());
                    xw.WriteElementString("Resize", Project.ProjectResize ? "true" : "false");
                    xw.WriteElementString("CreateTime", Project.ProjectCreateTime.ToString(Const.File.XMLTimePrecision, System.Globalization.CultureInfo.InvariantCulture));
                    xw.WriteElementString("LastModificationTime", Project.ProjectLastModificationTime.ToString(Const.File.XMLTimePrecision, System.Globalization.CultureInfo.InvariantCulture));
                    xw.WriteEndElement();
                    Template.WriteToXml(xw);
                    Picture.WriteToXml(xw);
                    Ornament.WriteToXml(xw);
                    xw.WriteEndElement();
                }
                Project.ProjectChanged = false;
            }
            finally
            {
                if (iProjectExist) CoreWatcher_ON();
            }
        }

        //--- Operations on items on top level: new, open, close, load, save 
        
        /// <summary>
        /// Project creation. Sets the project folder and name and loads the project.
        /// </summary>
        /// <param name="ProjectDIR"></param>
        /// <param name="ProjectName"></param>
        public void ProjectNew(string ProjectDIR,string ProjectName)
        {
            string SavePath = ProjectDIR + "\\" + ProjectName + ".Evnedex";
            Project.ProjectDir = ProjectDIR;
            Project.ProjectName = ProjectName;
            Project.ProjectLastModificationTime = DateTime.Now;

            ProjectLoad(SavePath);
        }
                
        public CoreControl.ReturnState ProjectLoad(String filePath)
        {
            this.Project.ProjectDir = Path.GetDirectoryName(filePath);
            this.Template.Info.ProjectDir = this.Project.ProjectDir;
            this.Picture.Info.ProjectDir = this.Project.ProjectDir;
            this.Ornament.Info.ProjectDir = this.Project.ProjectDir;
            return this.iLoadProjectFromXml(filePath);
        }
      
        //zapisanie pliku projektu(licznosc stron)
        public void ProjectSave()
        {
            this.iSaveProjectToXml(this.Project.ProjectDir + @"\" + this.Project.ProjectName + ".Evnedex");
        }

        public void ProjectClose()
        {
            DateTime presentTime = DateTime.Now;

            foreach (cSingleElement item in Template.iTemplateList)
                if (item.CreateTime.ToString(Const.File.XMLTimePrecision) == item.LastModificationTime.ToString(Const.File.XMLTimePrecision))
                    item.LastModificationTime = presentTime;
            foreach (cSingleElement item in Picture.iPictureList)
                if (item.CreateTime.ToString(Const.File.XMLTimePrecision) == item.LastModificationTime.ToString(Const.File.XMLTimePrecision))
                    item.LastModificationTime = DateTime.Now;
            foreach (cSingleElement item in Ornament.iOrnamentList)
                if (item.CreateTime.ToString(Const.File.XMLTimePrecision) == item.LastModificationTime.ToString(Const.File.XMLTimePrecision))
                    item.LastModificationTime = DateTime.Now;

            Project.ProjectLastModificationTime = presentTime;

            this.iSaveProjectToXml(Project.ProjectDir + @"\" + Project.ProjectName + ".Evnedex");
            CoreWatcher_OFF();
            iProjectExist = false;
            iCoreWatcher.Changed -= iCoreWatcher_Changed;
            iCoreWatcher.Created -= iCoreWatcher_Created;
            iCoreWatcher.Renamed -= iCoreWatcher_Renamed;
        }

        public bool IsProjectOpen()
        {
            if (string.IsNullOrEmpty(Project.ProjectDir) && string.IsNullOrEmpty(Project.ProjectName))
            {
                this.Template.Reset();
                this.Picture.Reset();
                this.Ornament.Reset();
                return false;
            }
            else
            {
                return true;
            }
        }

        public static bool IsFileAccessAllowed(string filePath)
        {
            return true;
        }

       
        private void CoreWatcher_WatchProjectDir(String dir)
        {
            iCoreWatcher.Path = dir;
            iCoreWatcher.IncludeSubdirectories = true;
            /* Watch for changes in LastWrite times, and the renaming of files or directories
               (not LastAccess: reading a file to reload its thumbnail would report it changed again). */
            iCoreWatcher.NotifyFilter = NotifyFilters.LastWrite
               | NotifyFilters.FileName
               | NotifyFilters.DirectoryName;

            // Add event handlers.
            iCoreWatcher.Changed += new FileSystemEventHandler(iCoreWatcher_Changed);
            iCoreWatcher.Created += new FileSystemEventHandler(iCoreWatcher_Created);
            iCoreWatcher.Renamed += new RenamedEventHandler(iCoreWatcher_Renamed);

            // Begin watching.
            iCoreWatcher.EnableRaisingEvents = true;
        }

        public static void CoreWatcher_OFF()  //if close editor on project, wyl w ProjectClose itd
        {
            iCoreWatcher.EnableRaisingEvents = false;
        }

        public static void CoreWatcher_ON()  //async update
        {
            iCoreWatcher.EnableRaisingEvents = true;
        }


        private void iCoreWatcher_Created(object sender, FileSystemEventArgs e)
        {
            if (Directory.Exists(e.FullPath))
            {
                DirWatcherCreated(e.FullPath);
            }
        }
        private void iCoreWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            if (Directory.Exists(e.FullPath))
            {
                DirWatcherChanged(e.FullPath);
            }
        }

        private void iCoreWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            if ((Directory.Exists(e.FullPath)) && (e.ChangeType.ToString() == "Changed"))
            {
                DirWatcherChanged(e.FullPath);
                return;
            }

            CoreControl.cElementsInfo VcsInfo = null;
            List<CoreControl.cSingleElement> elementList = null;

            bool restoreFileFromBackup = false;

            #region  BASIC
            string iDir = Path.GetDirectoryName(e.FullPath);
            string iFile = Path.GetFileName(e.FullPath);
            if (iFile.EndsWith(Save.ENCRYPTED)) iFile = iFile.Substring(0, iFile.Length - Save.ENCRYPTED.Length);  //zaszyfrowana kopia: lista trzyma nazwe bez .enc

            #endregion BASIC

            #region FILTERING

            if (Path.GetFileName(Path.GetDirectoryName(iDir)) == Save.BACKUP)   // <album>\_Album\Backup\<category>
            {
                //cos w backupie zmieniane
                restoreFileFromBackup = true;
            }

            string iDirCut = Path.GetFileName(iDir);
            string iFileNameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(iFile);
            string iFilePath = "";


            string ext = Path.GetExtension(iFile).ToLower();

            if (ext == ".bat" || ext == ".txt" || ext == ".xml")
            {
                return;
            }

            iFilePath = this.Project.ProjectDir + @"\";
            if (this.Template.Info.CatName == iDirCut)
            {
                if (!this.Template.Info.ExtensionList.Contains(ext))
                    return;

                VcsInfo = this.Template.Info;
                elementList = this.Template.iTemplateList;
            }
            else if (this.Picture.Info.CatName == iDirCut)
            {
                if (!this.Picture.Info.ExtensionList.Contains(ext))
                    return;

                VcsInfo = this.Picture.Info;
                elementList = this.Picture.iPictureList;
            }
            else if (this.Ornament.Info.CatName == iDirCut)
            {
                if (!this.Ornament.Info.ExtensionList.Contains(ext))
                    return;

                VcsInfo = this.Ornament.Info;
                elementList = this.Ornament.iOrnamentList;
            }
            else if (restoreFileFromBackup)
            {
                string forFiltering_iDir =
                    iDir.Substring(0, iDir.LastIndexOf("\\" + Save.BACKUP));


                iDirCut = forFiltering_iDir.Substring(forFiltering_iDir.LastIndexOf('\\') + 1);
                if (this.Template.Info.CatName == iDirCut)
                {
                    if (!this.Template.Info.ExtensionList.Contains(ext))
                        return;

                    VcsInfo = this.Template.Info;
                    elementList = this.Template.iTemplateList;
                }
                else if (this.Picture.Info.CatName == iDirCut)
                {
                    if (!this.Picture.Info.ExtensionList.Contains(ext))
                        return;

                    VcsInfo = this.Picture.Info;
                    elementList = this.Picture.iPictureList;
                }
                else if (this.Ornament.Info.CatName == iDirCut)
                {
                    if (!this.Ornament.Info.ExtensionList.Contains(ext))
                        return;

                    VcsInfo = this.Ornament.Info;
                    elementList = this.Ornament.iOrnamentList;
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }

            #endregion FILTERING

            //plain copy written after the encrypted one (image editor): back into the encrypted copy the album reads,
            //once whole (its size stops changing), again when it was written meanwhile or the copy was being read (thumbnail)
            DateTime encrypted = DateTime.MinValue;
            if (!restoreFileFromBackup && File.Exists(e.FullPath + Save.ENCRYPTED) && File.GetLastWriteTimeUtc(e.FullPath) > File.GetLastWriteTimeUtc(e.FullPath + Save.ENCRYPTED) && this.EncryptAndSave != null)
                while (encrypted != File.GetLastWriteTimeUtc(e.FullPath))
                {
                    encrypted = File.GetLastWriteTimeUtc(e.FullPath);
                    try
                    {
                        for (long size = -1; size != new FileInfo(e.FullPath).Length; Thread.Sleep(300))
                            size = new FileInfo(e.FullPath).Length;
                        this.EncryptAndSave(e.FullPath, e.FullPath + Save.ENCRYPTED);
                    }
                    catch (IOException) { encrypted = DateTime.MinValue; }
                }

            #region MAIN
            //tutaj dzial jak running process i zmieniasz plik ramek jak juz cos jest to zwiekszany counter i jak 
            //cp<1 to refreshuj VCStateform

            if (restoreFileFromBackup)
            {
                using (elementList.AutoLock())
                foreach (cSingleElement element in elementList)
                {
                    if (element.File_Name == iFile)
                    {
                        element.IsFile_Backup = true;
                        element.File_Backup_Name = iDir + @"\" + element.File_Name;
                        break;
                    }
                }
            }
            else
            {
                using (elementList.AutoLock())
                if (!elementList.Exists(x => x.File_Name.Equals(iFile)))
                {
                    cSingleElement added = new cSingleElement(), first = elementList.Count > 0 ? elementList[0] : new cSingleElement { PicturesUsedOnList = new List<string>() };

                    added.File_Name = iFile;
                    added.File_Orginal_Path = first.File_Orginal_Path;
                    added.IsFile_Backup = true;
                    added.File_Backup_Name = iDir + @"\" + iFile;

                    added.InUse = first.InUse;   //ile razy item jest uzyty
                    added.InUsePrevious = first.InUsePrevious;//poprzedni stan item'a uzyte czased w projekcie
                    added.PicturesUsedOnList = first.PicturesUsedOnList;    //np na jakiej stronie jest uzyty
                    added.PicturesUsedOnListTemp = new List<string>(first.PicturesUsedOnList);
                    elementList.Add(added);
                }
            }

            String fileName = iFile;
            if (VcsInfo.CatName == this.Template.Info.CatName)
            {
                this.ForceTemplateChange(fileName);
            }
            else if (VcsInfo.CatName == this.Picture.Info.CatName)
            {
                this.onPictureChanged(this, new CoreEventArgs { ForceReloadFilePaths = fileName });
            }
            else if (VcsInfo.CatName == this.Ornament.Info.CatName)
            {
                this.onOrnamentChanged(this, new CoreEventArgs { ForceReloadFilePaths = fileName });
            }

            PersistentCore.StartStopThrobber(true);
            #endregion MAIN
        }
        private void DirWatcherCreated(String createdPath)
        {
            Debug.ger("Dir: " + createdPath + " Created");
        }

        private void DirWatcherChanged(String changedPath)
        {
            Debug.ger("Dir changed: " + changedPath + " Changed");
        }
        #endregion Methods

        #endregion MANIPULATION FUNCTIONS

        #region TemplatePictureOrnament related logic

        private void onTemplateChanged(object sender, EventArgs e)
        {
            if (this.TemplateChanged != null)
                this.TemplateChanged(sender, e);
        }

        private void onPictureChanged(object sender, EventArgs e)
        {
            if (this.PictureChanged != null)
                this.PictureChanged(sender, e);
        }

        private void onOrnamentChanged(object sender, EventArgs e)
        {
            if (this.OrnamentChanged != null)
                this.OrnamentChanged(sender, e);
        }

        private bool TemplateIsEncryptionNeeded()
        {
            return Save.EncryptionOn(Project.ProjectDir);
        }

        public void ForceTemplateChange()
        {
            if (this.TemplateChanged != null)
                this.TemplateChanged(this, new EventArgs());
        }

        public void ForceTemplateChange(string reloadPath)
        {
            if (this.TemplateChanged != null)
                this.TemplateChanged(this, new CoreEventArgs { ForceReloadFilePaths = reloadPath });
        }

        #endregion
    
        #region ILockable Members

        /// <summary>
        /// blokada. uzywac jak wlasnosci sa dostepne z roznych watkow. 
        /// </summary>
        private void IgnoreBlockStart()
        {
            if (iCoreWatcher != null)
                iCoreWatcher.EnableRaisingEvents = false;
            this.Lock();
        }
        private void IgnoreBlockEnd()
        {
            if (iCoreWatcher != null && iProjectExist)
                iCoreWatcher.EnableRaisingEvents = true;
            this.Unlock();
        }

        /// <summary>
        /// Lock(): blokuje core
        /// </summary>
        public void Lock()
        {
            Monitor.Enter(iSyncRoot);
        }
        /// <summary>
        /// Lock(sec, context)
        /// </summary>
        /// <param name="seconds"></param>
        /// <param name="context"></param>
        public void Lock(int seconds, string context)
        {
            TimeSpan timeout = new TimeSpan(0, 0, seconds);
            if (Monitor.TryEnter(iSyncRoot, timeout) == false)
            {
                throw new System.Exception("Lock timeout '" + context + "' in " + this.ToString());
            }
        }

        /// <summary>
        /// Unlock()
        /// </summary>
        public void Unlock()
        {
            Monitor.Exit(iSyncRoot);
        }

        /// <summary>
        /// IlockableAutoLock
        /// </summary>
        /// <param name="seconds"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public AutoLock AutoLock(int seconds, string context)
        {
            return new AutoLock(this, seconds, context);
        }

        /// <summary>
        /// ilockableSetNewSyncRoot
        /// </summary>
        /// <param name="newSyncRoot"></param>
        public void SetNewSyncRoot(object newSyncRoot)
        {
            if (newSyncRoot == null) newSyncRoot = new Object();

            IgnoreBlockStart();
            try
            {
                Monitor.Enter(newSyncRoot);
                Monitor.Exit(this.iSyncRoot);
                this.iSyncRoot = newSyncRoot;
            }
            finally
            {
                IgnoreBlockEnd();
            }

            this.onTemplateChanged(this, new CoreEventArgs { ResetPosition = false });
        }

        #endregion

        #region Component

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        #region Message boxes - for debugging purposes


        private string ProjectVersion_ErrorMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return "CurrentProjectVersion doesn't match the corresponding current Core.Version"; }
        }

        private string ProjectFile_ErrorMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return "Project file could not be opened \nYou could function and function, and try to reload into the project editor\n b\u0142\u0105d wersji"; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string Get_ProjectOldVersion_ErrorMessage(string currentVersion, string shouldBeVersion)
        {
            return string.Format("Project z versja " + currentVersion + " jest nierozpoznawalny dla osadzonej wersji " + shouldBeVersion +
                    "\nMozliwe, niektore foldery powinny byc rematerializowane manualnie" + "\nWersja projektu o koncach plików musi zgadzać sie z wersja kompilara!");
        }

       

        #endregion
    }
}
