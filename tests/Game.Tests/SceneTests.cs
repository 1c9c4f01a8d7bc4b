// The boot as the start runs it: scenes built from the start's scene table, run by the player loop.
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("engine")]
    public class SceneTests
    {
        // "_common" resets the game and loads "title"; the title's manager puts the version on its screen.
        [Fact]
        public void Boot_from_common_reaches_the_title_and_shows_the_version()
        {
            Engine.Reset();
            SceneTable.Fill();
            Engine.Build("_common");
            for (int i = 0; i < 600 && Application.loadedLevelName != "title"; i++) Engine.Run(1);
            Assert.Equal("title", Application.loadedLevelName);
            Engine.Run(60);

            Text version = GameObject.Find("Canvas_DefaultDisplayObj_v5(Clone)/notBG/Text_version").GetComponent<Text>();
            Assert.Equal("Ver " + Common.GetBinVersion() + " 50", version.text);
            Assert.Equal(0, Engine.Exceptions);
        }
    }
}
