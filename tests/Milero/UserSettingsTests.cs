/*
 * Checks that values written through one UserSettings instance are read back by a new one.
 * PlayerPrefs are cleared in the constructor so the defaults show first: a 3D view distance of 50
 * and spot activation on. The 3D distance is never set, so it must still read its default of 50
 * afterwards.
 */
using Obtanix.Milero;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero
{
    public class UserSettingsTests
    {
        public UserSettingsTests()
        {
            EngineLoop.Reset();
            PlayerPrefs.DeleteAll();
        }

        [Fact]
        public void SettingsSurviveANewInstance()
        {
            var settings = new UserSettings();
            Assert.Equal(50, settings.View3DDistance.Get());
            Assert.True(settings.ActivateSpot.Get());

            settings.CompassOffsetAngle.Set(-15);
            settings.ScreenSleepEnabled.Set(true);
            settings.View2DDistance.Set(80);
            settings.ActivateSpot.Set(false);

            var again = new UserSettings();
            Assert.Equal(-15, again.CompassOffsetAngle.Get());
            Assert.True(again.ScreenSleepEnabled.Get());
            Assert.Equal(80, again.View2DDistance.Get());
            Assert.Equal(50, again.View3DDistance.Get());
            Assert.False(again.ActivateSpot.Get());
        }
    }
}
