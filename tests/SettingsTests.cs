/*
 * Drives the settings menu and the audio manager through scripted steps and checks the screen,
 * quality, PlayerPrefs and audio state they change. Each test loads a scene and waits briefly
 * before clicking or setting controls. It then reads the results back through the shared
 * base-class helpers. Values are checked right after setting and again after a reload, which keeps
 * storage separate from the immediate effect.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : Game
{
    [Fact]
    public void SettingsAreStoredAndRestoredWhenTheyStartAgain()
    {
        Load(1);
        Run("wait 0.02", "click Settings", "wait 0.02", "set Volume 0.5", "set Resolution 1", "set Quality 2", "set Fullscreen on", "set Effect8D on");
        Assert.Equal((1280, 720, true), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(0.5f, Sound("Theme Song").source.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("8D Effect"));
        // Screen and quality are moved away from the chosen values, so the reload below passes
        // only if the stored settings are applied again.
        Screen.SetResolution(1920, 1080, false);
        QualitySettings.SetQualityLevel(0);
        Load(1);
        Run("wait 0.02", "click Settings", "wait 0.02");
        Assert.Equal((1280, 720, true), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(0.5f, Find("Volume").GetComponent<Slider>().value);
        Assert.Equal("1280 x 720", TextOf("ResolutionShown"));
        Assert.True(Find("Effect8D").GetComponent<Toggle>().isOn);
        Assert.Equal(0.5f, Sound("Theme Song").source.volume);
    }

    [Fact]
    public void OnlyTheFiveListedSizesAreOfferedAndAnotherIndexIsStoredButChangesNothing()
    {
        Load(1);
        Run("wait 0.02", "click Settings", "wait 0.02");
        Assert.Equal(new[] { "1176 x 664", "1280 x 720", "1366 x 768", "1600 x 900", "1920 x 1080" },
            Find("Resolution").GetComponent<Dropdown>().options.Select(o => o.text));
        Assert.Equal((1176, 664), (Screen.width, Screen.height));
        // Index 7 lies past the five options. It is still written to PlayerPrefs, yet the screen
        // keeps its size.
        Run("set Resolution 7");
        Assert.Equal(7, PlayerPrefs.GetInt("Resolution Index"));
        Assert.Equal((1176, 664), (Screen.width, Screen.height));
        Resolution[] all = Screen.resolutions;
        try
        {
            // With every 1176-wide mode removed from the reported resolutions, index 0 must
            // resolve to 1280 x 720, so the list follows what the display reports. The finally
            // block restores the static list for later tests.
            Screen.resolutions = all.Where(r => r.width != 1176).ToArray();
            Load(1);
            Run("wait 0.02", "click Settings", "wait 0.02", "set Resolution 0");
            Assert.Equal((1280, 720), (Screen.width, Screen.height));
        }
        finally
        {
            Screen.resolutions = all;
        }
    }

    [Fact]
    public void SoundsPlayAndStopByNameAndTheVolumeReachesOnlyMusic()
    {
        Load(0);
        AudioManager audio = The<AudioManager>();
        audio.Play("Theme Song");
        audio.Play("Starter");
        Assert.True(Sound("Theme Song").source.isPlaying);
        audio.Stop("Theme Song");
        Assert.False(Sound("Theme Song").source.isPlaying);
        Assert.True(Sound("Starter").source.isPlaying);
        audio.ChangeVolume(0.25f);
        Assert.Equal(0.25f, Sound("Theme Song").source.volume);
        Assert.Equal(1f, Sound("Starter").source.volume);
    }

    [Fact]
    public void AnUnknownSoundOnlyWarns()
    {
        Load(0);
        string printed = Printed(() =>
        {
            The<AudioManager>().Play("Nada");
            The<AudioManager>().Stop("Nada");
        });
        // Play and Stop each print one warning for a name with no match, so two lines are expected
        // and no source starts.
        Assert.Equal(2, printed.Split('\n').Count(l => l.StartsWith("Warning: El mp3 llamado \"Nada\"")));
        Assert.DoesNotContain(The<AudioManager>().sounds, s => s.source.isPlaying);
    }

    [Fact]
    public void The8DEffectSweepsTheMusicBetweenSidesAndCentresWhenOff()
    {
        Load(1);
        Run("wait 0.02", "click Settings", "wait 0.02", "set Effect8D on");
        AudioSource theme = Sound("Theme Song").source;
        var pans = Enumerable.Range(0, 500).Select(_ =>
        {
            Run("wait 0.02");
            return theme.panStereo;
        }).ToList();
        // Samples are 0.02 s apart, so first reaching full right between samples 140 and 160 means
        // about 2.8 to 3.2 s. The pan must then leave 1, and full left must come later and also be
        // passed through.
        int right = pans.IndexOf(1f), left = pans.IndexOf(-1f);
        Assert.InRange(right, 140, 160);
        Assert.True(pans[right + 1] < 1 && left > right && pans[left + 1] > -1);
        // Turning the effect off must recentre the pan within one step.
        Run("set Effect8D off", "wait 0.02");
        Assert.Equal(0f, theme.panStereo);
    }
}
