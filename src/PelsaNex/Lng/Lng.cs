using System.Windows.Forms;
using System.Collections.Generic;

namespace PelsaNex.Lng
{
  /// <summary>
  /// Called for each control found under the translated one; false stops the descent below it.
  /// </summary>
  public delegate bool CustomTranslationMethod(string section, Control ctrl);

  public static partial class Lng
  {
    /// <summary>
    /// Translation table; starts null, and nothing shown assigns it, so readers must not assume it
    /// is filled.
    /// </summary>
    static private Dictionary<string, string> dictionary = null;

    #region Internal methods

    /// <summary>
    /// Empty body, so it never fails on an uninitialized table.
    /// </summary>
    static private void checkInitialization()
    {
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
      // Returns null and leaves str unchanged even though it is passed by ref.
      return null;
    }

    /// <summary>
    /// Get object name. We detect fieldInfo.Name.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns>Name of object.</returns>
    static private string getObjectName(object obj)
    {
      // Returns null for every object, so no name can be derived from it.
      return null;
    }

    static private void autoTranslateStringTypeProperites(Control thisObject, object obj)
    {
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Initialize
    /// </summary>
    /// <param name="lngFileName"></param>
    public static void Initialize(string lngFileName)
    {
    }

    /// <summary>
    /// Automaticaly translate objects
    /// </summary>
    /// <param name="thisObject"></param>
    public static void AutoTranslate(Control thisObject)
    {
    }

    /// <summary>
    /// Custom translate, for example Form and then all nested objects. Use this custom translation method for default is Form.
    /// </summary>
    /// <param name="thisObject">This object</param>
    /// <param name="firstCtrl">First control, mostly 'thisObject'</param>
    /// <param name="translationMethod">Method that is called when the object for translation is found.</param>
    public static void CustomTranslate(Control thisObject, Control firstCtrl, CustomTranslationMethod translationMethod)
    {
    }

    /// <summary>
    /// Is called for control, which is a nested child to 'thisObject'.
    /// </summary>
    /// <param name="section">Section of object. For form, we use it as a ID of string.</param>
    /// <param name="ctrl">Control for translate.</param>
    /// <returns>True means translate and continue get nested controls. False cancel getting nested control controls.</returns>
    public static bool DefaultCustomTranslationMethod(string section, Control ctrl)
    {
      // Returning true means the control is translated and its nested controls are visited; false
      // stops the descent below it. This version always returns true.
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
      // Returns null; neither localText nor stringAfterCode is returned.
      return null;
    }

    /// <summary>
    /// Same like GetCodedString, but stringAfterCode has value "$NL$" where '$NL$' is new line string.
    /// </summary>
    /// <param name="codeId"></param>
    /// <param name="localText"></param>
    /// <returns></returns>
    public static string GetCodedStringNL(string codeId, string localText)
    {
      // Returns null; localText is not returned.
      return null;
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
    }


    /// <summary>
    /// Sets a desired ToolTip according to the ID  according to the definition in the current translation table.
    /// </summary>
    /// <param name="bindTargetToolTip"></param>
    /// <param name="bindTargetControl"></param>
    /// <param name="bindText"></param>
    public static void ToolTipBinder(System.Windows.Forms.ToolTip bindTargetToolTip, System.Windows.Forms.Control bindTargetControl, string bindText)
    {
    }


    /// <summary>
    /// Modifies the item of a combobox according to those currently defined in the current translation table.
    /// </summary>
    /// <param name="cmb"></param>
    /// <param name="items"></param>
    public static void ComboBoxBinder(System.Windows.Forms.ComboBox cmb, params object[] items)
    {
    }

    #endregion
  }
}
