using System;
using System.Resources;
using System.Runtime.CompilerServices;
using PelsaNex;

namespace EventAlbumMaker
{
	/// <summary>
	/// Static holder for localised interface strings used across the album designer; every member
	/// is a read-only accessor with no backing state kept here.
	/// </summary>
	internal static class GlobalStrings
	{
		/// <summary>
		/// Takes the exception text and its type so the caller can show a localised file
		/// input/output message. Callers must cope with a null result, which the shown body
		/// returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetIO_ErrorMessage(string exceptionMessage, Type exceptionType)
        {
            return null;
        }

		/// <summary>
		/// Caption for the album group of actions. Like the other action-category captions below,
		/// it is read on every access and is never cached here.
		/// </summary>
		public static string GetAction_Album_Category_Text
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return null;
			}
		}

		public static string GetAction_Application_Category_Text
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return null;
			}
		}

		public static string GetAction_View_Category_Text
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return null;
			}
		}

		public static string GetAction_Layers_Category_Text
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return null;
			}
		}

		public static string GetAction_LayerEdit_Category_Text
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return null;
			}
		}

		/// <summary>
		/// The caption, link and body text for the help entry are separate accessors, so a caller
		/// that shows help needs all three.
		/// </summary>
		public static string GetWiki3GB_HelpText_Caption
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return null;
			}
		}

		public static string GetWiki3GB_Help_Link
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return null;
			}
		}

		public static string GetWiki3GB_HelpText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return null;
			}
		}

		/// <summary>
		/// Country identifier for the current interface; consumers should not assume a non-null
		/// value.
		/// </summary>
		public static string GetCountry_ID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return null;
			}
		}
	}
}
