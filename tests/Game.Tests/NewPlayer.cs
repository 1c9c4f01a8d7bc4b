// The new player's way from the title to the owner room, and a tap, as the screen tests share them: the start button, new game,
// the terms, the light setting, the first download, the caution and the day's login bonus, each tapped as it comes up.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    internal static class NewPlayer
    {
        const string Start = "Canvas_DefaultDisplayObj_v5(Clone)/notBG/btn_start";

        static readonly string[] Steps =
        {
            "TitleManager2/_confirm_take_over_select/button_new",
            "TitleManager2/_windowConstitution/_approval_off",
            "TitleManager2/_windowConstitution/_ok_btn",
            "DialogLightSetting_no_close(Clone)/_confirmSetting/_btnOk",
            "DialogLightSetting_no_close(Clone)/_confirmChanged/_btnOk",
            "DownLoadSceneManager/_progrress_object/_comp_text",
            "CautionManager/_btnGotoNext",
            "LoginBonusManager/_skipBtn",
            "LoginBonusManager/_endBtn",
        };

        // True once the owner room has started.
        internal static bool ToOwnerRoom(int frames = 6000)
        {
            for (int i = 0; i < frames && global::Start.Program.Active(Start) == null; i++) Engine.Run(1);
            Tap(Start);
            for (int i = 0; i < frames && !InOwnerRoom(); i++)
            {
                // A screen's buttons are tapped once it has started, as a player sees them.
                foreach (string step in Steps)
                {
                    if (Started() && global::Start.Program.Active(step) != null) Tap(step);
                }
                Engine.Run(1);
            }
            return InOwnerRoom();
        }

        static bool InOwnerRoom() { return Application.loadedLevelName == "ownerroom" && Started(); }

        internal static bool Started()
        {
            CommonManager manager = CommonManager.Instance as CommonManager;
            return manager != null && manager._isPreparaionEnd;
        }

        // Runs frames until done, a frame a millisecond at least: the server's replies come on another thread.
        internal static bool RunUntil(System.Func<bool> done, int frames = 3000)
        {
            for (int i = 0; i < frames && !done(); i++)
            {
                Engine.Run(1);
                System.Threading.Thread.Sleep(1);
            }
            return done();
        }

        // A field of a screen's object, as the scene wires it.
        internal static T Field<T>(object o, string name)
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
            return (T)o.GetType().GetField(name, flags).GetValue(o);
        }

        // Taps an active object and lets the game take it.
        internal static void Tap(string path)
        {
            GameObject target = global::Start.Program.Active(path);
            Assert.True(target != null, "no active object " + path);
            Input.Tap(target);
            Engine.Run(10);
        }
    }
}
