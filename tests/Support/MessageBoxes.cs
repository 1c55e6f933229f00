using Obtanix.Milero.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Tests
{
    // The message box launcher of a scene, with its box prefab (buttons Yes, No, Ok, Cancel), under a canvas.
    public static class MessageBoxes
    {
        public static MessageBoxLauncher Build(GameObject canvas)
        {
            var prefab = canvas.Child("MessageBox", false);
            var text = prefab.Child("Message").Add<Text>();
            var buttons = new Button[4];
            for (var i = 0; i < 4; i++) buttons[i] = prefab.Child(((MessageBoxButtonType)i).ToString()).Add<Button>();
            var box = prefab.Add<MessageBox>("messageText", text, "buttons", buttons, "sizes", new Vector2[3]);
            return canvas.Add<MessageBoxLauncher>("prefab", box);
        }

        // The box now open.
        public static MessageBox Current
        {
            get { return Object.FindObjectOfType<MessageBox>(); }
        }

        public static string Text(this MessageBox box)
        {
            return box.Get<Text>("messageText").text;
        }

        public static void Press(this MessageBox box, MessageBoxButtonType button)
        {
            box.Get<Button[]>("buttons")[(int)button].Click();
        }
    }
}
