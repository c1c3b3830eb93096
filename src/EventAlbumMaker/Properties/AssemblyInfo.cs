using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("EventAlbumMaker")]
[assembly: AssemblyProduct("EventAlbumMaker")]
[assembly: AssemblyVersion(EventAlbumMaker.EventAlbumMakerApplication.Version)]
[assembly: AssemblyFileVersion(EventAlbumMaker.EventAlbumMakerApplication.Version)]
[assembly: InternalsVisibleTo("EventAlbumMaker.Tests")]
