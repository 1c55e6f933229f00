using System.IO;
using Obtanix.Example;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests
{
    // The start, with no saved settings, up to the main screen; disposing it ends the Main scene.
    public static class Start
    {
        public static MenuHost Main(double latitude, double longitude)
        {
            PlayerPrefs.DeleteAll();
            var host = new MenuHost(latitude, longitude, TextWriter.Null);
            Assert.Equal(0, host.Run());
            return host;
        }
    }
}
