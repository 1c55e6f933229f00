using Obtanix.Milero.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Tests
{
    // The message boxes of the Initialize scene's launcher (buttons Yes, No, Ok, Cancel).
    public static class MessageBoxes
    {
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
