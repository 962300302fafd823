/*
 * Drives the menu scene, scene 1, through the host's commands: players join by pushing their
 * horizontal axis, Play opens the mode buttons, ConfirmMode opens the character screen, and
 * StartGame asks for a round scene. The checks read what the menu stores in PlayerPrefs on the
 * way, "Game Mode", "Character P{n}" and "Outcome Generated", and the state of the buttons and
 * portraits. They also cover the idle timeouts and quitting. The helpers chain as Mode calls Load,
 * then Join, then opens the mode screen, and Claim runs once the character screen is open.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game
{
    /// <summary>
    /// Player p pushes HorizontalP{p} right for 0.04 s and lets go, in order from P1, so Join(3)
    /// brings in P1, P2 and P3; a later test shows P2 is ignored until P1 is in.
    /// </summary>
    static void Join(int players)
    {
        for (int p = 1; p <= players; p++) Run($"axis HorizontalP{p} 1", "wait 0.04", $"axis HorizontalP{p} 0");
    }

    static void Claim(string character, int player)
    {
        // Selects the character, has the player push VerticalP{player} to claim it, then confirms,
        // which stores the name under "Character P{player}".
        Run("click " + character, $"axis VerticalP{player} 1", "wait 0.04", $"axis VerticalP{player} 0", "click ConfirmCharacter", "wait 0.04");
    }

    // Joins, opens the game mode screen and picks a mode.
    static void Mode(int players, string button)
    {
        Load(1);
        Join(players);
        Run("click Play", "wait 0.04");
        if (button != null) Run("click " + button, "wait 0.04");
    }

    [Fact]
    public void TwoPlayersPickFreeForAllCharactersAndPuzzleAndStart()
    {
        Mode(2, "FreeForAll");
        Run("click ConfirmMode", "wait 0.04");
        Claim("Caballero", 1);
        Claim("Robot", 2);
        Assert.True(Shown("MiniScreen"));
        Run("click Puzzle");
        string printed = Printed(() => Run("click StartGame", "wait 1.2"));
        // Scene 3 is the puzzle for two players, 1 + 2 by the rule used further down, and it is
        // seen only in the printed report, so the click and the wait run inside Printed.
        Assert.Contains("Scene 3 asked for", printed);
        Assert.Equal("Free For All", PlayerPrefs.GetString("Game Mode"));
        Assert.Equal("Caballero", PlayerPrefs.GetString("Character P1"));
        Assert.Equal("Robot", PlayerPrefs.GetString("Character P2"));
    }

    [Fact]
    public void PlayersJoinOnlyInOrderWhileTheNextPromptBlinks()
    {
        Load(1);
        Run("axis HorizontalP2 1", "wait 0.04", "axis HorizontalP2 0");
        Assert.False(Shown("P2"));
        Join(1);
        Assert.True(Shown("P1"));
        Assert.True(Shown("JoinP2"));
        float alpha = Find("JoinP2").GetComponent<Image>().color.a;
        // Half a second of P3's input passes while P2 is still missing, so P3 stays out, and the
        // prompt's alpha has changed meanwhile, which is how the blinking is seen.
        Run("axis VerticalP3 -1", "wait 0.5", "axis VerticalP3 0");
        Assert.False(Shown("P3"));
        Assert.NotEqual(alpha, Find("JoinP2").GetComponent<Image>().color.a);
        Run("axis HorizontalP2 -1", "wait 0.04", "axis HorizontalP2 0");
        Assert.True(Shown("P2"));
        Assert.False(Shown("JoinP2"));
        Assert.True(Shown("JoinP3"));
    }

    [Fact]
    public void IdleLastPlayerTurnsRedThenLeavesAndNoPlayerOneReturnsToTheStart()
    {
        Load(1);
        Join(2);
        // Timed from the joins near 0 s: P2, the last player, is still white at about 49.1 s,
        // reddened by 50.6 s and gone by 60.6 s; P1, now last, reddens between 69.6 and 70.6 s and
        // is gone by 120.6 s. The menu is still on scene 1 at 179.6 s and back at scene 0 by 182.6
        // s.
        Run("wait 49");
        Assert.Equal(Color.white, Find("PortraitP2").GetComponent<Image>().color);
        Run("wait 1.5");
        Assert.True(Find("PortraitP2").GetComponent<Image>().color.g < 1);
        Run("wait 10");
        Assert.False(Shown("P2"));
        Assert.True(Shown("P1"));
        Run("wait 9");
        Assert.Equal(Color.white, Find("PortraitP1").GetComponent<Image>().color);
        Run("wait 1");
        Assert.True(Find("PortraitP1").GetComponent<Image>().color.g < 1);
        Run("wait 50");
        Assert.False(Shown("P1"));
        Assert.True(Shown("JoinP1"));
        Run("wait 59");
        Assert.Equal(1, PlayerLoop.scene);
        Run("wait 3");
        Assert.Equal(0, PlayerLoop.scene);
    }

    [Fact]
    public void EachModeNeedsItsNumberOfPlayersAndAGreyModeTakesNoClick()
    {
        string[] modes = { "Solitaire", "FreeForAll", "BossFight", "DuosDuel" };
        // enabled[m] lists the player counts for which modes[m] is on: Solitaire for 1, Free For
        // All for 2 to 4, Boss Fight for 3 or 4, Duos Duel for 4 only.
        int[][] enabled = { new[] { 1 }, new[] { 2, 3, 4 }, new[] { 3, 4 }, new[] { 4 } };
        for (int players = 1; players <= 4; players++)
        {
            Mode(players, null);
            for (int m = 0; m < modes.Length; m++)
            {
                Button button = Find(modes[m]).GetComponent<Button>();
                bool on = enabled[m].Contains(players);
                Assert.Equal(on, button.enabled);
                Assert.Equal(on ? Color.white : Color.gray, button.image.color);
            }
        }
        // The last pass left four players on the mode screen, so Solitaire is grey and its click
        // stores no mode.
        Run("click Solitaire");
        Assert.Equal("", PlayerPrefs.GetString("Game Mode"));
        Run("click DuosDuel");
        Assert.Equal("Duos Duel", PlayerPrefs.GetString("Game Mode"));
        Assert.Equal("DuosDuelPreview", Find("ModePreview").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void BossAndTeamDrawsGiveOnlyTheAllowedTextsAndStoreThem()
    {
        string[] teams = { "Equipo 1: P1 y P2 | Equipo 2: P3 y P4", "Equipo 1: P1 y P3 | Equipo 2: P2 y P4", "Equipo 1: P1 y P4 | Equipo 2: P2 y P3" };
        foreach (int players in new[] { 3, 4 })
        {
            Mode(players, "BossFight");
            string[] bosses = Enumerable.Range(1, players).Select(p => "Tienen que derrotar a P" + p).ToArray();
            Assert.True(Shown("DrawResult"));
            // Each of the 200 clicks draws again. Comparing the sorted distinct texts with the
            // allowed list checks both that every allowed text came up and that no other did.
            var drawn = Enumerable.Range(0, 200).Select(_ =>
            {
                Run("click BossFight");
                Assert.Equal(TextOf("DrawResult"), PlayerPrefs.GetString("Outcome Generated"));
                return TextOf("DrawResult");
            }).Distinct().ToList();
            Assert.Equal(bosses.OrderBy(b => b), drawn.OrderBy(b => b));
        }
        var pairings = Enumerable.Range(0, 200).Select(_ =>
        {
            Run("click DuosDuel");
            Assert.Equal(TextOf("DrawResult"), PlayerPrefs.GetString("Outcome Generated"));
            return TextOf("DrawResult");
        }).Distinct();
        Assert.Equal(teams.OrderBy(t => t), pairings.OrderBy(t => t));
    }

    [Fact]
    public void AConfirmWithNobodyClaimingCountsNothingAndAConfirmedPlayerCannotClaimAgain()
    {
        Mode(2, "FreeForAll");
        Run("click ConfirmMode", "wait 0.04", "click Maga");
        Assert.Equal("Quien quiera a \"Maga\" presione cualquier botón de su control.", TextOf("Description"));
        Run("click ConfirmCharacter", "click ConfirmCharacter", "wait 0.04");
        Assert.Equal("", PlayerPrefs.GetString("Character P1"));
        Claim("Maga", 1);
        Assert.Equal(Color.black, Find("PortraitP1").GetComponent<Image>().color);
        // P1 has already confirmed, so its push on Robot leaves ClaimedBy at "..."; P2's push then
        // claims Robot and names P2 in red, and with no confirm the character screen stays.
        Run("click Robot", "axis HorizontalP1 1", "wait 0.04", "axis HorizontalP1 0");
        Assert.Equal("...", TextOf("ClaimedBy"));
        Run("axis HorizontalP2 1", "wait 0.04", "axis HorizontalP2 0");
        Assert.Equal("Este personaje es para P2", TextOf("ClaimedBy"));
        Assert.Equal(Color.red, Find("ClaimedBy").GetComponent<Text>().color);
        Assert.True(Shown("CharacterScreen"));
    }

    [Fact]
    public void EachMiniLoadsTheSceneForItsNumberOfPlayers()
    {
        foreach (string mini in new[] { "Puzzle", "Showdown" })
            for (int players = 1; players <= 4; players++)
            {
                Mode(players, null);
                Run("click ConfirmMode", "wait 0.04");
                for (int p = 1; p <= players; p++) Claim("Robot", p);
                Run("click " + mini);
                Assert.Equal(mini + "Preview", Find("MiniPreview").GetComponent<Image>().sprite.name);
                // Puzzle scenes run from 2 to 5 and Showdown scenes from 7 to 10 for one to four
                // players; for example, Showdown with 3 players asks for scene 6 + 3 = 9.
                int scene = (mini == "Puzzle" ? 1 : 6) + players;
                Assert.Contains($"Scene {scene} asked for", Printed(() => Run("click StartGame", "wait 1.2")));
            }
    }

    [Fact]
    public void ExitQuitsTheGame()
    {
        Load(1);
        Run("wait 0.02", "click Exit");
        // Quit only sets the flag here, so the test goes on running and can read it.
        Assert.True(Application.quitRequested);
    }
}
