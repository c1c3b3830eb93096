using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;

namespace PelsaNex.Utils.Debugging.DebugHistory
{
    /// <summary>
    /// One entry of a debug track, holding its text lines, its parent track and its module.
    /// </summary>
    public class DebugTrackEntry
    {
        DebugTrack fParentTrack;
        List<String> iTrackEntryData;
        ModuleData iThisModule = null;

        // PUBLIC FUNCTIONS
        public void AddText(string text)
        {
        }
        public void AddVariable(string varName, string varValue)
        {
        }
        /// <summary>
        /// Same as the two-argument overload, but with an explicit indent level.
        /// </summary>
        public void AddVariable(string varName, string varValue, int indent)
        {
        }
        public void AddFunctionEntry(params object[] args)
        {
        }
        public void AddFunctionExit()
        {
        }
        /// <summary>
        /// Renders the entry indented by the given level.
        /// </summary>
        public string ToString(int indent)
        {
            return null;
        }
        public DebugTrack ParentTrack { get { return null; } set { } }
    }
}
