using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Scene 1: the lobby, the main screen with the settings panel, and the game mode, character
    // and mini screens, moved between by the buttons as the menu's index and panels say.
    static void Menu()
    {
        Sounds("Theme Song");
        Loader();
        GameObject root = Make("Menu");
        MenuManager menu = root.AddComponent<MenuManager>();

        // There are four player slots. Only P1's join prompt starts shown, and the players
        // themselves start hidden.
        for (int p = 1; p <= 4; p++)
        {
            GameObject player = Make("P" + p, null, false);
            Set(menu, "p" + p, player);
            Set(menu, "imgP" + p, Picture("PortraitP" + p, player));
            Set(menu, "controls" + p, Picture("JoinP" + p, null, p == 1));
        }

        GameObject main = Make("MainScreen");
        GameObject gameMode = Make("GameModeScreen", null, false);
        GameObject characterSelection = Make("CharacterScreen", null, false);
        GameObject miniSelection = Make("MiniScreen", null, false);
        GameObject settings = Make("SettingsPanel", null, false);

        // Every screen change also moves the menu index by one, up going forward and down going
        // back, so the index keeps step with the shown screen.
        Press("Play", main, () => menu.AddOrSubstractMenuIndex(1), () => main.SetActive(false), () => gameMode.SetActive(true));
        Press("Settings", main, () => settings.SetActive(true));
        // Exit gets no action here. The menu only holds it as exitGame.
        Set(menu, "exitGame", Press("Exit", main));

        Set(menu, "solitaire", Press("Solitaire", gameMode, () => menu.SetGameMode("Solitaire"), () => menu.SolitaireSelection(true)));
        Set(menu, "freeForAll", Press("FreeForAll", gameMode, () => menu.SetGameMode("Free For All"), () => menu.FreeForAllSelection(true)));
        // Boss Fight and Duos Duel also call their Selecting method, which the other two modes do
        // not.
        Set(menu, "bossFight", Press("BossFight", gameMode, () => menu.SetGameMode("Boss Fight"), () => menu.BossFightSelection(true), () => menu.SelectingBossFight(true)));
        Set(menu, "duosDuel", Press("DuosDuel", gameMode, () => menu.SetGameMode("Duos Duel"), () => menu.DuosDuelSelection(true), () => menu.SelectingDuosDuel(true)));
        Set(menu, "confirmSelection", Press("ConfirmMode", gameMode, () => menu.AddOrSubstractMenuIndex(1), () => gameMode.SetActive(false), () => characterSelection.SetActive(true)));
        Press("BackToMain", gameMode, () => menu.AddOrSubstractMenuIndex(-1), () => gameMode.SetActive(false), () => main.SetActive(true));
        GameObject randomizer = Make("Randomizer", gameMode, false);
        Set(menu, "gameMode", gameMode);
        Set(menu, "randomizer", randomizer);
        Set(menu, "projectedResult", Label("DrawResult", randomizer));
        Set(menu, "displayScreen", Picture("ModePreview", gameMode));
        // The field names come from these mode names, as in renderSolitaire.
        foreach (string mode in new[] { "Solitaire", "BossFight", "DuosDuel", "FreeForAll" })
            Set(menu, "render" + mode, Art(mode + "Preview"));
        Set(menu, "neutralRender", Art("NeutralPreview"));

        // foreach gives each pass its own variable, so each button assigns its own character.
        foreach (string character in characterNames)
            Press(character, characterSelection, () => menu.AssignCharacterToPlayer(character));
        Press("ConfirmCharacter", characterSelection, menu.AddCount);
        Set(menu, "characterSelection", characterSelection);
        Set(menu, "description", Label("Description", characterSelection));
        Set(menu, "projectedResultCharacter", Label("ClaimedBy", characterSelection));

        foreach (string mini in new[] { "Puzzle", "Showdown" })
            Press(mini, miniSelection, () => menu.MiniSelected(mini), () => menu.MiniOnMousePointer(mini));
        Press("StartGame", miniSelection, menu.StartGame);
        Set(menu, "miniSelection", miniSelection);
        // RenderMini and renderMini are two fields that differ only in case. One takes the preview
        // image, the other the two arts in the order Puzzle then Showdown, as in the buttons
        // above.
        Set(menu, "RenderMini", Picture("MiniPreview", miniSelection));
        Set(menu, "renderMini", new[] { Art("PuzzlePreview"), Art("ShowdownPreview") });
        Set(menu, "transitionPanel", Picture("Transition"));

        Settings(settings);
    }

    // The settings panel of the main screen; each control calls its setter when changed.
    static void Settings(GameObject panel)
    {
        SettingsMenu menu = panel.AddComponent<SettingsMenu>();
        Slider volume = Make("Volume", panel).AddComponent<Slider>();
        Dropdown resolution = Make("Resolution", panel).AddComponent<Dropdown>();
        Dropdown quality = Make("Quality", panel).AddComponent<Dropdown>();
        Toggle fullscreen = Make("Fullscreen", panel).AddComponent<Toggle>();
        Toggle effect = Make("Effect8D", panel).AddComponent<Toggle>();
        resolution.captionText = Label("ResolutionShown", panel);
        // Quality has three options, so SetQuality gets 0 to 2. Resolution gets no options here.
        quality.AddOptions(new List<string> { "Baja", "Media", "Alta" });
        volume.onValueChanged.AddListener(menu.SetVolume);
        resolution.onValueChanged.AddListener(menu.SetResolution);
        quality.onValueChanged.AddListener(menu.SetQuality);
        fullscreen.onValueChanged.AddListener(menu.SetFullscreen);
        effect.onValueChanged.AddListener(menu.Change8DEffect);
        // Closing only hides the panel, and the main screen's Settings button shows it again.
        Press("CloseSettings", panel, () => panel.SetActive(false));
        Set(menu, "volume", volume);
        Set(menu, "resolutionDropdown", resolution);
        Set(menu, "qualityDropdown", quality);
        Set(menu, "fullscreen", fullscreen);
        Set(menu, "eightDEffect", effect);
    }
}
