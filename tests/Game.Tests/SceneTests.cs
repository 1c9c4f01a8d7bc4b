// Scenes built from the start's scene table and run by the player loop.
using Start;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state (the scene, the clock, the user): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    [Collection("engine")]
    public class SceneTests
    {
        // RatateCube's own comment: 15 degrees a second about Y, whatever the frame rate.
        [Fact]
        public void LoadedSceneRunsItsScriptEveryFrame()
        {
            Engine.Reset();
            SceneTable.Fill();
            Engine.Scenes["cube"] = () => new GameObject("Cube").AddComponent<RatateCube>();

            Application.LoadLevel("cube");
            Engine.Run(1);
            Assert.Equal("cube", Application.loadedLevelName);
            Engine.Run(30);

            Assert.Equal(15f, GameObject.Find("Cube").transform.eulerAngles.y, 2);
        }
    }
}
