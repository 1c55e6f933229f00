/*
 * Seeds three stored settings and builds the settings dialog from the world UI's prefab selector.
 * It then checks that the compass-offset slider and its text input stay in step, and that pressing
 * OK closes the dialog and saves the edited values. PlayerPrefs are wiped in the constructor so
 * that saves from earlier tests do not leak in.
 */
using Obtanix.Example;
using Obtanix.Milero;
using Obtanix.Milero.Scenes.Main.UI.Settings;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class SettingsDialogTests
    {
        public SettingsDialogTests()
        {
            EngineLoop.Reset();
            PlayerPrefs.DeleteAll();
        }

        [Fact]
        public void SliderAndInputAgreeAndOkSavesTheSettings()
        {
            var settings = UserSettings.Instance;
            settings.CompassOffsetAngle.Set(20);
            settings.View2DDistance.Set(300);
            settings.View3DDistance.Set(120);

            // The dialog as the top menu bar's settings button makes it from its prefab.
            var root = MainSceneBuilder.Node("Main", null);
            var dialog = MainSceneBuilder.WorldUi(root).GetComponentInChildren<OrientatedPrefabSelector>(true).Instantiate<SettingsDialog>();
            var row = dialog.Get<SliderSettingsRow>("compassOffsetAngleRow");
            var slider = row.Get<Slider>("slider");
            var input = row.Get<InputField>("input");
            EngineLoop.Step();

            Assert.Equal("20", input.text);
            // Both asserted pairs fit slider = (angle + 180) / 360. An offset of 20 gives 200/360,
            // and the -42 typed below gives 138/360.
            Assert.Equal(200f / 360f, slider.value, 4);

            slider.value = 0.6f;
            Assert.Equal("35", input.text);
            input.text = "-42";
            Assert.Equal(138f / 360f, slider.value, 4);

            dialog.Get<Toggle>("screenSleepEnabledToggle").Click();
            dialog.Get<Button>("okButton").Click();
            EngineLoop.Step();

            // Unity's overloaded == reports a destroyed object as null, so this shows that OK
            // destroyed the dialog.
            Assert.True(dialog == null);
            Assert.Equal(-42, settings.CompassOffsetAngle.Get());
            Assert.True(settings.ScreenSleepEnabled.Get());
            // The view distances were seeded as 300 and 120, but after OK both read 50.
            Assert.Equal(50, settings.View2DDistance.Get());
            Assert.Equal(50, settings.View3DDistance.Get());
        }
    }
}
