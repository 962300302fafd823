/*
 * Drives the puzzle and team round scenes. Each test loads a scene with preset PlayerPrefs (mode,
 * characters, drawn outcome, sudden death list) and waits out the intro. It then uses touch
 * commands to put a player on a piece and the piece on the goal, and holds an axis in the tile's
 * direction to place it. The checks read each player's HUD texts (clock, count, position, winner),
 * the cameras, the songs playing and the scene a tie leads to.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PuzzleTests : Game
{
    /// <summary>
    /// Tile n maps to directions[n - 1]: 1 right, 2 left, 3 up, 4 down, with {0} taking the player,
    /// so tile 3 for P2 gives "VerticalP2 1".
    /// </summary>
    static readonly string[] directions = { "HorizontalP{0} 1", "HorizontalP{0} -1", "VerticalP{0} 1", "VerticalP{0} -1" };

    // Pushes a piece into the goal and holds the direction of tile number tile.
    static void Place(int player, int piece, int tile, float seconds = 1.1f)
    {
        string axis = string.Format(directions[tile - 1], player);
        Run($"touch P{player} P{player}Piece{piece}", $"touch P{player}Piece{piece} Goal", "axis " + axis, "wait " + seconds, "axis " + axis.Split(' ')[0] + " 0");
    }

    [Fact]
    public void PuzzleRoundCountsDownRunsTheClockAndNamesTheWinner()
    {
        // At 8.5 s four seconds are left, the go text is up at 12.5 s, and at 13.1 s the
        // six-minute clock still reads 06:00.
        Load(3, "Game Mode", "Free For All");
        Run("wait 8.5");
        Assert.Equal("El juego comenzará en 4s", TextOf("Countdown"));
        Run("wait 4");
        Assert.Equal("¡Vamoooooos!", TextOf("Countdown"));
        Run("wait 0.6");
        Assert.Equal("06:00", TextOf("P1Clock"));
        Place(1, 1, 1);
        Assert.Equal("Posición 1", TextOf("P1Position"));
        Assert.Equal("Piezas colocadas: 1/4", TextOf("P1Count"));
        // With Space held, two seconds take the clock from about 05:59 to 04:49, so Space speeds
        // it up; EndClock's 10.5 s run out the rest.
        Run("hold Space", "wait 2", "release Space");
        Assert.Equal("04:49", TextOf("P1Clock"));
        EndClock();
        Assert.Equal("Ganador:\nP1", TextOf("Winner"));
        Assert.True(Shown("Back") && Shown("WinnerCamera") && !Shown("SpectatorCamera"));
        Assert.True(Find("WinnerCamera").GetComponent<Camera>().fieldOfView < 60);
        Assert.True(Sound("Winner Song").source.isPlaying);
    }

    [Fact]
    public void TilesGoRightLeftUpDownAndAWrongDirectionResetsTheHold()
    {
        Begin(2, "Game Mode", "Solitaire");
        Place(1, 1, 1, 0.6f);
        // A 0.1 s push up resets the hold, so after 0.6 s more of right the piece is still not
        // placed; it counts after 1.1 s in all. A hold therefore needs more than 0.6 s and at most
        // 1.1 s.
        Run("axis VerticalP1 1", "wait 0.1", "axis VerticalP1 0", "axis HorizontalP1 1", "wait 0.6");
        Assert.Equal("Piezas colocadas: 0/4", TextOf("P1Count"));
        Run("wait 0.5", "axis HorizontalP1 0");
        Assert.Equal("Piezas colocadas: 1/4", TextOf("P1Count"));
        // Piece n takes tile n here, so holding right for piece 2 places nothing and the left hold
        // after it does, giving 3/4 once piece 3 is in.
        Place(1, 2, 1);
        Assert.Equal("Piezas colocadas: 1/4", TextOf("P1Count"));
        Run("axis HorizontalP1 -1", "wait 1.1", "axis HorizontalP1 0");
        Place(1, 3, 3);
        Assert.Equal("Piezas colocadas: 3/4", TextOf("P1Count"));
        Assert.True(Shown("P1Tile3"));
        Assert.Equal(Color.green, Find("P1Tile3").GetComponent<UnityEngine.UI.Text>().color);
        Place(1, 4, 4);
        Run("wait 3.1");
        Assert.Equal("Ganador:\nP1", TextOf("Winner"));
    }

    [Fact]
    public void ASinglePieceDrawsItsTileAtRandomAndSuddenDeathKeepsOnlyTheTiedPlayers()
    {
        // Scene 6 is the sudden death round, and "P1 P3" names the tied players, so P2 and P4 get
        // no Complete object.
        Load(6, "Game Mode", "Free For All", "Sudden Death", "P1 P3");
        Run("wait 0.02");
        Assert.Null(Find("P2Complete"));
        Assert.Null(Find("P4Complete"));
        Run("wait 13.1");
        Assert.Equal("01:00", TextOf("P1Clock"));
        Assert.True(Sound("Sudden Death Song").source.isPlaying);
        Run("touch P1 P1Piece1", "touch P1Piece1 Goal", "wait 0.02");
        // The tile is drawn at random, so the test reads which of the four labels is shown and
        // holds that direction.
        int tile = Enumerable.Range(1, 4).Single(i => Shown("P1Tile" + i));
        Place(1, 1, tile);
        Assert.Equal("Piezas colocadas: 1/1", TextOf("P1Count"));
        Run("wait 3.1");
        Assert.Equal("Ganador:\nP1", TextOf("Winner"));
        Assert.Equal("", PlayerPrefs.GetString("Sudden Death"));
    }

    [Fact]
    public void PositionsFollowTheTilesPlaced()
    {
        Begin(4, "Game Mode", "Free For All");
        Place(2, 1, 1);
        // Positions rank by pieces placed: P2 with one leads P1 with none, and then P3 with two
        // goes ahead of both.
        Assert.Equal(("Posición 1", "Posición 2"), (TextOf("P2Position"), TextOf("P1Position")));
        Place(3, 1, 1);
        Place(3, 2, 2);
        Assert.Equal(("Posición 1", "Posición 2", "Posición 3"), (TextOf("P3Position"), TextOf("P2Position"), TextOf("P1Position")));
    }

    [Fact]
    public void PauseStopsClockAndPlayersUntilResume()
    {
        Begin(3, "Game Mode", "Free For All");
        Run("press Escape");
        string clock = TextOf("P1Clock");
        Vector3 start = Find("P1").transform.position;
        // While paused, two seconds of forward input leave P1 where it was; the axis stays at 1,
        // and after Resume the same two seconds move P1 more than 10 units along z.
        Run("axis VerticalP1 1", "wait 2");
        Assert.True(Shown("PauseMenu"));
        Assert.False(Shown("P1Canvas"));
        Assert.Equal(start, Find("P1").transform.position);
        Run("click Resume", "wait 2");
        Assert.False(Shown("PauseMenu"));
        Assert.NotEqual(clock, TextOf("P1Clock"));
        Assert.True(Find("P1").transform.position.z > start.z + 10);
    }

    [Fact]
    public void PlayersMoveOnlyWhileTheRoundRunsAndNotWhileSolving()
    {
        Load(3, "Game Mode", "Free For All");
        Run("axis VerticalP1 1", "axis HorizontalP1 1", "wait 1");
        Assert.Equal(new Vector3(10, 0, 0), Find("P1").transform.position);
        // Before the round runs, a second of both axes leaves P1 at (10, 0, 0). After the intro,
        // 0.75 s of right turns P1 until its forward points mostly along +x, and a second of
        // forward then moves it more than 8 units.
        Run("wait 12.1", "wait 0.75", "axis HorizontalP1 0");
        Vector3 turned = Find("P1").transform.forward;
        Assert.True(turned.x > 0.5f);
        Vector3 before = Find("P1").transform.position;
        Run("wait 1");
        Assert.True((Find("P1").transform.position - before).magnitude > 8);
        Run("touch P1Piece1 Goal", "wait 0.02");
        before = Find("P1").transform.position;
        Run("wait 1");
        Assert.Equal(before, Find("P1").transform.position);
    }

    [Fact]
    public void CharactersArePlacedOnTheHeadsAndAMissingOneWarns()
    {
        string printed = Printed(() =>
        {
            Load(3, "Character P1", "Maga");
            Run("wait 0.02");
        });
        Assert.Equal("P1Head", Find("MagaModel(Clone)").transform.parent.gameObject.name);
        Assert.Contains("Warning: No character for Player 2!", printed);
        Assert.DoesNotContain("Player 1!", printed);
    }

    [Fact]
    public void AFreeForAllTieGoesToSuddenDeath()
    {
        // Nobody places a piece in the two-player scene, so P1 and P2 tie. They are stored for
        // sudden death, no winner shows, and scene 6 loads within 2.2 s.
        Begin(3, "Game Mode", "Free For All");
        EndClock();
        Assert.Equal("P1 P2", PlayerPrefs.GetString("Sudden Death"));
        Assert.False(Shown("Winner"));
        Run("wait 2.2");
        Assert.Equal(6, PlayerLoop.scene);
    }

    [Theory]
    [InlineData(5, "Duos Duel", "Equipo 1: P1 y P4 | Equipo 2: P2 y P3", new[] { 3 }, "Equipo ganador:\n| P2 | P3 | ", "")]
    [InlineData(5, "Duos Duel", "Equipo 1: P1 y P2 | Equipo 2: P3 y P4", new[] { 1, 2 }, "Equipo ganador:\n| P1 | P2 | ", "")]
    [InlineData(5, "Duos Duel", "Equipo 1: P1 y P2 | Equipo 2: P3 y P4", new[] { 1, 3 }, null, "P1 P3")]
    [InlineData(4, "Boss Fight", "Tienen que derrotar a P2", new[] { 2 }, "¡Wow! P2 les ganó a todos.\nEl jefe gana.", "")]
    [InlineData(4, "Boss Fight", "Tienen que derrotar a P3", new[] { 1, 2 }, "¡Felicidades! Han derrotado a P3\nEl equipo gana.", "")]
    [InlineData(4, "Boss Fight", "Tienen que derrotar a P3", new[] { 1, 3 }, null, "P1 P3")]
    public void TeamModesNameTheWinningSideOrSendATieToSuddenDeath(int scene, string mode, string outcome, int[] scorers, string winner, string suddenDeath)
    {
        // Each scorer places one piece. A null winner marks a tie: P1 and P3 on opposing sides
        // with one piece each go to sudden death, while the boss alone, or two team members
        // against boss P3, win outright.
        Begin(scene, "Game Mode", mode, "Outcome Generated", outcome);
        foreach (int p in scorers) Place(p, 1, 1);
        EndClock();
        Assert.Equal(suddenDeath, PlayerPrefs.GetString("Sudden Death"));
        if (winner != null) Assert.Equal(winner, TextOf("Winner"));
        else Assert.False(Shown("Winner"));
    }
}
