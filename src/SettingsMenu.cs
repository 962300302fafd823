/*
 * Restores saved settings into the menu's controls at start and applies them, then keeps them
 * saved as they change. Start reads each value from PlayerPrefs, puts it into its slider, dropdown
 * or toggle, and calls the matching setter. Each setter writes to the same key Start reads, so a
 * choice is restored on the next launch. On a first launch GetInt and GetFloat return 0, so Start
 * picks index 0, quality level 0, volume 0, and fullscreen and 8D off.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    [SerializeField] private Slider volume;
    [SerializeField] private Dropdown resolutionDropdown;
    [SerializeField] private Dropdown qualityDropdown;
    [SerializeField] private Toggle fullscreen;
    [SerializeField] private Toggle eightDEffect;
    private Resolution[] resolutions;
    void Start()
    {
        // Copying only width and height makes modes that differ just in refresh rate equal under
        // Distinct, so 1920x1080 at 60 Hz and at 144 Hz give one entry.
        resolutions = Screen.resolutions.Select(resolution => new Resolution { width = resolution.width, height = resolution.height }).Distinct().ToArray();
        resolutionDropdown.ClearOptions();

        var options = new System.Collections.Generic.List<string>();

        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = $"{resolutions[i].width} x {resolutions[i].height}";
            // Only these five sizes are listed; SetResolution applies the size listed at the
            // chosen index.
            if (option == "1176 x 664" || option == "1280 x 720" || option == "1366 x 768" || option == "1600 x 900" || option == "1920 x 1080")
            {
                options.Add(option);
            }       
        }
        resolutionDropdown.AddOptions(options);
        // The saved index is a position among the listed sizes, not in resolutions: if only 1280 x
        // 720 and 1920 x 1080 are listed, index 1 means 1920 x 1080.
        resolutionDropdown.value = PlayerPrefs.GetInt("Resolution Index");
        resolutionDropdown.RefreshShownValue();
        // SetResolution reads the option text, so it must run after AddOptions.
        SetResolution(PlayerPrefs.GetInt("Resolution Index"));

        qualityDropdown.value = PlayerPrefs.GetInt("Quality Index");
        SetQuality(PlayerPrefs.GetInt("Quality Index"));
        qualityDropdown.RefreshShownValue();

        
        volume.value = PlayerPrefs.GetFloat("Music Volume");
        SetVolume(PlayerPrefs.GetFloat("Music Volume"));

        // Booleans are stored as 1 or 0, because PlayerPrefs has no bool type.
        var isFullscreen = PlayerPrefs.GetInt("Fullscreen Mode") == 1;
        fullscreen.isOn = isFullscreen;
        SetFullscreen(isFullscreen);

        var is8DEffect = PlayerPrefs.GetInt("8D Effect") == 1;
        eightDEffect.isOn = is8DEffect;
        Change8DEffect(is8DEffect);

    }

    public void SetVolume(float volume)
    {
        PlayerPrefs.SetFloat("Music Volume", volume);
        // Needs an AudioManager in the scene, which is looked up on every call.
        FindObjectOfType<AudioManager>().ChangeVolume(volume);
    }

    public void Change8DEffect(bool is8DOn)
    {
        // Only the flag is saved; no other effect is applied in this method.
        PlayerPrefs.SetInt("8D Effect", is8DOn ? 1 : 0);
    }


    public void SetQuality(int qualityIndex)
    {
        PlayerPrefs.SetInt("Quality Index", qualityIndex);
        // The index follows the order of the project's quality levels.
        QualitySettings.SetQualityLevel(qualityIndex);
    }

    public void SetFullscreen(bool isFullscreen)
    {
        PlayerPrefs.SetInt("Fullscreen Mode", isFullscreen ? 1 : 0);
        Screen.fullScreen = isFullscreen;
    }
    
    public void SetResolution(int resolutionIndex)
    {
        PlayerPrefs.SetInt("Resolution Index", resolutionIndex);
        // An index with no listed size is saved but leaves the resolution unchanged.
        switch (resolutionDropdown.options.ElementAtOrDefault(resolutionIndex)?.text)
        {
            case "1176 x 664":
                // Each case keeps the current Screen.fullScreen. In Start this runs before
                // SetFullscreen, so the mode in use is the one from before the saved one is
                // applied.
                Screen.SetResolution(1176, 664, Screen.fullScreen);
                break;
            case "1280 x 720":
                Screen.SetResolution(1280, 720, Screen.fullScreen);
                break;
            case "1366 x 768":
                Screen.SetResolution(1366, 768, Screen.fullScreen);
                break;
            case "1600 x 900":
                Screen.SetResolution(1600, 900, Screen.fullScreen);
                break;
            case "1920 x 1080":
                Screen.SetResolution(1920, 1080, Screen.fullScreen);
                break;
        }        
    }
}
