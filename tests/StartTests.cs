/*
 * Checks timing on the start screen and the loading screen: when the prompt appears, which key
 * presses count, the loading progress and which scene finally loads.
 */
using UnityEngine;
using Xunit;

public class StartTests : Game
{
    [Fact]
    public void StartScreenFadesInPromptsAndLeavesOnAnyKey()
    {
        Load(0);
        Run("wait 1");
        Assert.False(Shown("PressAnyKey"));
        // Return pressed before the prompt appears does not start the Starter sound.
        Run("press Return");
        Assert.False(Sound("Starter").source.isPlaying);
        Run("wait 1.1");
        Assert.True(Shown("PressAnyKey"));
        Run("press Space");
        Assert.True(Sound("Starter").source.isPlaying);
        Run("wait 1.5");
        Assert.False(Shown("LoadingScreen"));
        Run("wait 1");
        Assert.Equal(1, PlayerLoop.scene);
    }

    [Fact]
    public void LoadingScreenShowsProgressAndLoadsOnlyTheFirstSceneAskedFor()
    {
        Load(0);
        LevelLoader loader = The<LevelLoader>();
        loader.LoadLevel(1);
        Assert.True(Shown("LoadingScreen"));
        Assert.Equal("0%", TextOf("LoadingText"));
        Run("wait 0.02");
        Assert.Equal("33%", TextOf("LoadingText"));
        Assert.Equal(1 / 3f, Find("LoadingSlider").GetComponent<UnityEngine.UI.Slider>().value, 3);
        // A second request while loading is ignored: the bar goes on to 100% and scene 1 is still
        // the one loaded.
        loader.LoadLevel(0);
        Run("wait 0.04");
        Assert.Equal("100%", TextOf("LoadingText"));
        Run("wait 0.02");
        Assert.Equal(1, PlayerLoop.scene);
    }
}
