using System;
using System.IO;
using PelsaNex.Lng;
using Xunit;

namespace EventAlbumMaker.Tests
{
    public class StartupTests
    {
        [Fact]
        public void IgnoreGivesBackItsText()
        {
            Assert.Equal("EventAlbumMaker", Lng.Ignore("EventAlbumMaker"));
        }
    }
}
