/*
 * Gathers the text lines of one debug track entry: free text, name = value pairs, and arrow marks
 * for entering and leaving a method whose name is read from the call stack. ToString joins the
 * lines with line breaks, with the same indent before each.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;

namespace PelsaNex.Utils.Debugging.DebugHistory
{
    public class DebugTrackEntry
    {
        DebugTrack fParentTrack;
        List<String> iTrackEntryData = new List<String>();
        ModuleData iThisModule = null;

        // PUBLIC FUNCTIONS
        public void AddText(string text)
        {
            iTrackEntryData.Add(text);
        }
        public void AddVariable(string varName, string varValue)
        {
            AddVariable(varName, varValue, 1);
        }
        public void AddVariable(string varName, string varValue, int indent)
        {
            // Two spaces per indent level: AddVariable("x", "5", 2) stores "    x = 5".
            iTrackEntryData.Add(new string(' ', indent * 2) + varName + " = " + varValue);
        }
        public void AddFunctionEntry(params object[] args)
        {
            iTrackEntryData.Add("-> " + CallerName() + "(" + string.Join(", ", args) + ")");
        }
        public void AddFunctionExit()
        {
            iTrackEntryData.Add("<- " + CallerName());
        }
        private static string CallerName()
        {
            // Frame 0 is CallerName and frame 1 the AddFunctionEntry or AddFunctionExit that
            // called it, so frame 2 is the method being tracked.
            System.Reflection.MethodBase method = new System.Diagnostics.StackFrame(2).GetMethod();
            return method == null ? "?" : method.DeclaringType.Name + "." + method.Name;
        }
        public string ToString(int indent)
        {
            string prefix = new string(' ', indent * 2);
            // Entries "a" and "b" with indent 1 give "  a", a line break, then "  b"; an empty
            // entry gives just the prefix.
            return prefix + string.Join(Environment.NewLine + prefix, iTrackEntryData);
        }
        public override string ToString()
        {
            return ToString(0);
        }
        public DebugTrack ParentTrack { get { return fParentTrack; } set { fParentTrack = value; } }
    }
}
