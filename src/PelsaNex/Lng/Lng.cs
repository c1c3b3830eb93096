using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PelsaNex.Lng
{
  /// <summary>
  /// Called for each control found under the translated one; false stops the descent below it.
  /// </summary>
  public delegate bool CustomTranslationMethod(string section, Control ctrl);

  public static partial class Lng
  {
    /// <summary>
    /// Translation table ("section.id" -> text); null until Initialize or the first translation.
    /// </summary>
    static private Dictionary<string, string> dictionary = null;

    #region Internal methods

    /// <summary>
    /// Translating before Initialize keeps the designed texts: the table starts empty.
    /// </summary>
    static private void checkInitialization()
    {
      if (dictionary == null)
        dictionary = new Dictionary<string, string>();
    }

    /// <summary>
    /// The table key of an id in a section: "section.id".
    /// </summary>
    static private string makeInternalID(string section, string id)
    {
      return section + "." + id;
    }

    /// <summary>
    /// Change break lines and replace them with new pact (r | n | rn) -> n
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    static private string changeBreakLines(ref string str)
    {
      str = str.Replace("\r\n", "\n").Replace('\r', '\n');
      return str;
    }

    /// <summary>
    /// Get object name. We detect fieldInfo.Name.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns>Name of object.</returns>
    static private string getObjectName(object obj)
    {
      // The designer gives each component the name of its field.
      PropertyInfo name = obj == null ? null : obj.GetType().GetProperty("Name", typeof(string));
      return name == null ? null : (string)name.GetValue(obj, null);
    }

    /// <summary>
    /// Sets each writable string property of obj that the table holds under thisObject's section:
    /// Text as "name", any other as "name.Property".
    /// </summary>
    static private void autoTranslateStringTypeProperties(Control thisObject, object obj)
    {
      string name = getObjectName(obj);
      if (string.IsNullOrEmpty(name))
        return;
      foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
      {
        if (property.PropertyType != typeof(string) || !property.CanWrite || property.GetIndexParameters().Length > 0)
          continue;
        string text;
        if (dictionary.TryGetValue(makeInternalID(thisObject.Name, property.Name == "Text" ? name : name + "." + property.Name), out text))
          property.SetValue(obj, text, null);
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Initialize
    /// </summary>
    /// <param name="lngFileName"></param>
    public static void Initialize(string lngFileName)
    {
      // Plain text: "[section]" lines, "id=text" lines ("\n" in a text is a line break), ";" comments.
      Dictionary<string, string> table = new Dictionary<string, string>();
      string text = File.ReadAllText(lngFileName);
      string section = "";
      foreach (string line in changeBreakLines(ref text).Split('\n'))
      {
        string entry = line.TrimStart();
        int equals = entry.IndexOf('=');
        if (entry.StartsWith("[") && entry.TrimEnd().EndsWith("]"))
          section = entry.Trim().Substring(1, entry.Trim().Length - 2);
        else if (equals > 0 && !entry.StartsWith(";"))
          table[makeInternalID(section, entry.Substring(0, equals).Trim())] = entry.Substring(equals + 1).Replace("\\n", "\n");
      }
      dictionary = table;
    }

    /// <summary>
    /// Automaticaly translate objects
    /// </summary>
    /// <param name="thisObject"></param>
    public static void AutoTranslate(Control thisObject)
    {
      // The form itself and every component its fields hold (controls, menu items, columns...).
      checkInitialization();
      autoTranslateStringTypeProperties(thisObject, thisObject);
      foreach (FieldInfo field in thisObject.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
      {
        if (typeof(System.ComponentModel.Component).IsAssignableFrom(field.FieldType))
        {
          object component = field.GetValue(thisObject);
          if (component != null && component != thisObject)
            autoTranslateStringTypeProperties(thisObject, component);
        }
      }
    }

    /// <summary>
    /// Custom translate, for example Form and then all nested objects. Use this custom translation method for default is Form.
    /// </summary>
    /// <param name="thisObject">This object</param>
    /// <param name="firstCtrl">First control, mostly 'thisObject'</param>
    /// <param name="translationMethod">Method that is called when the object for translation is found.</param>
    public static void CustomTranslate(Control thisObject, Control firstCtrl, CustomTranslationMethod translationMethod)
    {
      checkInitialization();
      if (translationMethod(thisObject.Name, firstCtrl))
        foreach (Control ctrl in firstCtrl.Controls)
          CustomTranslate(thisObject, ctrl, translationMethod);
    }

    /// <summary>
    /// Is called for control, which is a nested child to 'thisObject'.
    /// </summary>
    /// <param name="section">Section of object. For form, we use it as a ID of string.</param>
    /// <param name="ctrl">Control for translate.</param>
    /// <returns>True means translate and continue get nested controls. False cancel getting nested control controls.</returns>
    public static bool DefaultCustomTranslationMethod(string section, Control ctrl)
    {
      // The control's Text is looked up by its name; its nested controls are visited too.
      ctrl.Text = GetString(section, getObjectName(ctrl), ctrl.Text);
      return true;
    }


    /// <summary>
    /// Returns a string of given Id according to the definition in the current translation table.
    /// </summary>
    /// <param name="section">Name of section.</param>
    /// <param name="id">Id.</param>
    /// <param name="defText">Default text for translation text.</param>
    /// <returns>Returns processed string of translation item.</returns>
    public static string GetString(string section, string id, string defText)
    {
      // The default text stands where the table has no translation.
      string text;
      if (dictionary != null && dictionary.TryGetValue(makeInternalID(section, id), out text))
        return text;
      return defText;
    }

    public static string GetStringFormat(string section, string id, string defText, params object[] paramList)
    {
      return string.Format(GetString(section, id, defText), paramList);
    }


    /// <summary>
    /// Get string for id.
    /// </summary>
    /// <param name="thisObject">You must use this.</param>
    /// <param name="id"></param>
    /// <param name="defText">Default text for translation.</param>
    /// <returns></returns>
    public static string GetLocalString(object thisObject, string id, string defText)
    {
      // The section of a local string is the name of the caller's class.
      return GetString(thisObject.GetType().Name, id, defText);
    }

    /// <summary>
    /// Get string for id.
    /// </summary>
    /// <param name="thisObject">You must use this.</param>
    /// <param name="id"></param>
    /// <param name="defText">Default text for translation.</param>
    /// <returns></returns>
    public static string GetLocalStringFormat(object thisObject, string id, string defText, params object[] paramList)
    {
      return string.Format(GetLocalString(thisObject, id, defText), paramList);
    }

    /// <summary>
    /// Returns a coded string of given Id according to the definition in the current translation table. The code may be used to modify the string after translating 'string' -> 'string internal representation' -> 'real string'.
    /// </summary>
    /// <param name="codeId"></param>
    /// <param name="localText"></param>
    /// <param name="stringAfterCode"></param>
    /// <returns></returns>
    public static string GetCodedString(string codeId, string localText, string stringAfterCode)
    {
      // The code "$NL$" in the text stands for stringAfterCode.
      return GetString("Coded", codeId, localText).Replace(Ignore("$NL$"), stringAfterCode);
    }

    /// <summary>
    /// Same like GetCodedString, but stringAfterCode has value "$NL$" where '$NL$' is new line string.
    /// </summary>
    /// <param name="codeId"></param>
    /// <param name="localText"></param>
    /// <returns></returns>
    public static string GetCodedStringNL(string codeId, string localText)
    {
      return GetCodedString(codeId, localText, "\n");
    }


    /// <summary>
    /// Returns a string of given Id according to the definition in the current translation table. Global section is used. 
    /// </summary>
    /// <param name="id"></param>
    /// <param name="defText"></param>
    /// <returns></returns>
    public static string GetGlobalString(string id, string defText)
    {
      return GetString("Global", id, defText);
    }

    public static string GetGlobalStringFormat(string id, string defText, params object[] paramList)
    {
      return string.Format(GetGlobalString(id, defText), paramList);
    }


    /// <summary>
    /// Marks a string for ignoring so the lngParser does not take it into consideration as a translatable one.
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string Ignore(string text)
    {
      return text;
    }

    /// <summary>
    /// Begins a block of ignored text.
    /// </summary>
    public static void BeginIgnoreBlock()
    {
    }

    /// <summary>
    /// Ends block.
    /// </summary>
    public static void EndIgnoreBlock()
    {
    }


    /// <summary>
    /// Returns a string of given Id according to the definition in the current translation table.
    /// </summary>
    /// <param name="bindTarget"></param>
    /// <param name="bindText"></param>
    public static void StringBinder(ref string bindTarget, string bindText)
    {
      bindTarget = GetGlobalString(bindText, bindText);
    }


    /// <summary>
    /// Sets a desired ToolTip according to the ID  according to the definition in the current translation table.
    /// </summary>
    /// <param name="bindTargetToolTip"></param>
    /// <param name="bindTargetControl"></param>
    /// <param name="bindText"></param>
    public static void ToolTipBinder(System.Windows.Forms.ToolTip bindTargetToolTip, System.Windows.Forms.Control bindTargetControl, string bindText)
    {
      bindTargetToolTip.SetToolTip(bindTargetControl, GetGlobalString(bindText, bindText));
    }


    /// <summary>
    /// Modifies the item of a combobox according to those currently defined in the current translation table.
    /// </summary>
    /// <param name="cmb"></param>
    /// <param name="items"></param>
    public static void ComboBoxBinder(System.Windows.Forms.ComboBox cmb, params object[] items)
    {
      cmb.Items.Clear();
      foreach (object item in items)
        cmb.Items.Add(item is string ? GetGlobalString((string)item, (string)item) : item);
    }

    #endregion
  }
}
