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

            var root = Scene.Root("SettingsDialog");
            var row = root.Child("CompassOffsetAngle");
            var slider = row.Child("Slider").Add<Slider>();
            var input = row.Child("Input").Add<InputField>();
            row.Add<SliderSettingsRow>("slider", slider, "input", input, "minValue", -180, "maxValue", 180, "threshold", 5);
            var toggle = root.Child("ScreenSleep").Add<Toggle>();
            var ok = root.Child("OK").Add<Button>();
            var dialog = root.Add<SettingsDialog>("compassOffsetAngleRow", row.GetComponent<SliderSettingsRow>(),
                "screenSleepEnabledToggle", toggle, "okButton", ok);
            root.SetActive(true);
            EngineLoop.Step();

            Assert.Equal("20", input.text);
            Assert.Equal(200f / 360f, slider.value, 4);

            slider.value = 0.6f;
            Assert.Equal("35", input.text);
            input.text = "-42";
            Assert.Equal(138f / 360f, slider.value, 4);

            toggle.Click();
            ok.Click();
            EngineLoop.Step();

            Assert.True(dialog == null);
            Assert.Equal(-42, settings.CompassOffsetAngle.Get());
            Assert.True(settings.ScreenSleepEnabled.Get());
            Assert.Equal(50, settings.View2DDistance.Get());
            Assert.Equal(50, settings.View3DDistance.Get());
        }
    }
}
