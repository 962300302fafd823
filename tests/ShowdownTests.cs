/*
 * Plays out the combat modes through scripted touches, axis input and timed waits, and reads the
 * outcome from UI text, PlayerPrefs and object state. Free For All, sudden death, team modes and
 * solitaire each start from a scene number plus preset options. Timings across tests trace
 * immunity, shield recharge, the clock end and spawning. Together these set the windows that Hit
 * calls must respect.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShowdownTests : Game
{
    /// <summary>
    /// Touches the attacker's shield to the target's weak spot, then waits one step so the hit is
    /// handled before any assertion.
    /// </summary>
    static void Hit(int attacker, int target) => Run($"touch P{attacker}Shield P{target}Weak", "wait 0.02");
    /// <summary>
    /// Reads the weak spot's material alpha, which is used to follow its pulse and fade.
    /// </summary>
    static float Alpha(string name) => Find(name).GetComponent<MeshRenderer>().material.color.a;

    [Fact]
    public void ShowdownRoundGivesLivesAndTheLastPlayerStandingWins()
    {
        Load(8, "Game Mode", "Free For All");
        Run("wait 0.02");
        Assert.Equal("Vidas: 5", TextOf("P2Lives"));
        Run("wait 13.1");
        Assert.Equal("06:00", TextOf("P1Clock"));
        // Hits 3.1 s apart outlast both the target's immunity and the attacker's recharge traced
        // in the next test, so all five land.
        for (int i = 0; i < 5; i++) Run("touch P1Shield P2Weak", "wait 3.1");
        Assert.Equal("Vidas: 0", TextOf("P2Lives"));
        Assert.Equal(("Posición: 1", "Posición: 2"), (TextOf("P1Position"), TextOf("P2Position")));
        Run("wait 3");
        Assert.Equal("Ganador:\nP1", TextOf("Winner"));
        Assert.True(Shown("Back"));
    }

    [Fact]
    public void AHitTakesALifeGivesImmunityAndRechargesTheShield()
    {
        Begin(9, "Game Mode", "Free For All");
        // A player's own shield on its own weak spot costs nothing.
        Hit(1, 1);
        Assert.Equal("Vidas: 5", TextOf("P1Lives"));
        Hit(1, 2);
        Assert.Equal("Vidas: 4", TextOf("P2Lives"));
        Assert.True(Shown("P2Hit"));
        Assert.Equal(Color.black, Find("P1Shield").GetComponent<MeshRenderer>().material.color);
        // P2 is immune now, so another attacker's hit is ignored. The facing check below shows
        // that a hit player cannot turn.
        Hit(3, 2);
        Assert.Equal("Vidas: 4", TextOf("P2Lives"));
        Vector3 facing = Find("P2").transform.forward;
        Run("axis HorizontalP2 1", "wait 0.5", "axis HorizontalP2 0");
        Assert.Equal(facing, Find("P2").transform.forward);
        // About 0.5 s after its hit, P1's shield is still recharging, so this hit is ignored. It
        // works again 1.6 s later, which puts the recharge between roughly 0.5 and 2.2 s.
        Hit(1, 3);
        Assert.Equal("Vidas: 5", TextOf("P3Lives"));
        Run("wait 1.6");
        Hit(1, 3);
        Assert.Equal("Vidas: 4", TextOf("P3Lives"));
        // About 3.1 s after its hit, P2's marker is gone and P2 can lose a life again.
        Run("wait 0.9");
        Assert.False(Shown("P2Hit"));
        Hit(3, 2);
        Assert.Equal("Vidas: 3", TextOf("P2Lives"));
    }

    [Fact]
    public void ThePushComesFromTheHittingPlayer()
    {
        Begin(8, "Game Mode", "Free For All");
        // P1 steps aside and P2 moves before hitting. The push must then carry P1 along positive z
        // at more than 10 units per second.
        Run("axis HorizontalP1 1", "wait 0.76", "axis HorizontalP1 0", "axis VerticalP2 1", "wait 0.1");
        Hit(2, 1);
        Assert.True(Find("P1").GetComponent<Rigidbody>().velocity.z > 10);
    }

    [Fact]
    public void PlayersOutOfLivesAreOutAndNobodyStandingIsADraw()
    {
        Begin(11, "Game Mode", "Free For All", "Sudden Death", "P1 P2");
        Assert.Null(Find("P3"));
        Assert.Equal("Vidas: 1", TextOf("P1Lives"));
        // Both players hit each other in the same step and each loses its only life. This must end
        // in a draw and clear the stored Sudden Death list.
        Run("touch P1Shield P2Weak", "touch P2Shield P1Weak", "wait 0.1");
        Vector3 facing = Find("P1").transform.forward;
        Run("axis HorizontalP1 1", "wait 3.2");
        Assert.Equal(facing, Find("P1").transform.forward);
        Assert.Equal("No hay jugadores en pie, empate general.", TextOf("Winner"));
        Assert.Equal("", PlayerPrefs.GetString("Sudden Death"));
    }

    [Fact]
    public void TheLifeCountIsKeptToThreeToTenAndOneInSuddenDeath()
    {
        try
        {
            // Each pair gives the lives set and the lives shown: 2 and 11 fall back to 3, while 3
            // and 10 stay, so only three to ten is accepted.
            foreach (var (lives, shown) in new[] { (2, 3), (3, 3), (10, 10), (11, 3) })
            {
                Scenes.lives = lives;
                Load(8);
                Run("wait 0.02");
                Assert.Equal("Vidas: " + shown, TextOf("P1Lives"));
            }
            // Sudden death shows one life whatever Scenes.lives holds. The finally block restores
            // 5, the count other tests expect.
            Load(11, "Sudden Death", "P2 P4");
            Run("wait 0.02");
            Assert.Equal("Vidas: 1", TextOf("P4Lives"));
        }
        finally
        {
            Scenes.lives = 5;
        }
    }

    [Fact]
    public void AFreeForAllTieAtTheEndOfTheClockGoesToSuddenDeath()
    {
        Begin(9, "Game Mode", "Free For All");
        Hit(1, 3);
        EndClock();
        // The order of the stored names is not fixed, so they are sorted before comparing.
        Assert.Equal(new[] { "P1", "P2" }, PlayerPrefs.GetString("Sudden Death").Split().OrderBy(p => p));
        Run("wait 2.2");
        Assert.Equal(11, PlayerLoop.scene);
        Run("wait 0.02");
        // Only the players named in the stored list are spawned in the sudden-death scene.
        Assert.Null(Find("P3"));
        Assert.Null(Find("P4"));
    }

    [Theory]
    [InlineData(10, "Duos Duel", "Equipo 1: P1 y P2 | Equipo 2: P3 y P4", 3, 4, "Equipo ganador:\n| P1 | P2 | ", "")]
    [InlineData(10, "Duos Duel", "Equipo 1: P1 y P2 | Equipo 2: P3 y P4", 2, 4, null, "P1 P3")]
    [InlineData(9, "Boss Fight", "Tienen que derrotar a P3", 3, 3, "¡Felicidades! Han derrotado a P3\nEl equipo gana.", "")]
    [InlineData(9, "Boss Fight", "Tienen que derrotar a P3", 1, 1, null, "P2 P3")]
    public void TeamModesNameTheWinningSideOrSendATieToSuddenDeath(int scene, string mode, string outcome, int hit, int other, string winner, string suddenDeath)
    {
        Begin(scene, "Game Mode", mode, "Outcome Generated", outcome);
        // The attacker is picked from hit to avoid self-hits, and the second hit uses a different
        // attacker so the first attacker's recharge cannot block it. For example, hit 2 and other
        // 4 run Hit(1, 2) then Hit(2, 4), one life from each team, which is a tie.
        Hit(hit == 1 ? 2 : 1, hit);
        if (other != hit) Hit(hit == 1 ? 3 : 2, other);
        EndClock();
        Assert.Equal(suddenDeath, PlayerPrefs.GetString("Sudden Death"));
        if (winner != null) Assert.Equal(winner, TextOf("Winner"));
        else Assert.False(Shown("Winner"));
    }

    [Fact]
    public void TheWeakSpotPulsesWhileItsPlayerHasLivesThenFadesOut()
    {
        Begin(11, "Game Mode", "Free For All", "Sudden Death", "P1 P2");
        Assert.True(Alpha("P1Weak") < 1);
        float[] pulse = Enumerable.Range(0, 100).Select(_ =>
        {
            Run("wait 0.02");
            return Alpha("P1Weak");
        }).ToArray();
        // Over these 2 s the alpha must dip near zero and later climb above 0.9.
        Assert.True(pulse.Min() < 0.05f && pulse.Skip(50).Max() > 0.9f);
        Hit(2, 1);
        float fading = Alpha("P1Weak");
        Run("wait 1.5");
        // Fading lowers alpha by about 0.5 in 1.5 s, checked to one decimal, and leaves it near
        // zero 3 s later.
        Assert.Equal(fading - 0.5f, Alpha("P1Weak"), 1);
        Run("wait 3");
        Assert.True(Alpha("P1Weak") < 0.01f);
    }

    [Fact]
    public void SolitaireSpawnersSendEnemiesAfterTheLivingPlayerExceptWhilePaused()
    {
        Begin(7, "Game Mode", "Solitaire");
        Assert.False(Shown("Spawner1"));
        Run("wait 1");
        Assert.True(Shown("Spawner1"));
        // The first enemy appears between 5.9 and 6.1 s after the mode begins, as a child of its
        // spawner.
        Run("wait 4.9");
        Assert.Null(Find("Enemy(Clone)"));
        Run("wait 0.2");
        GameObject enemy = Find("Enemy(Clone)");
        Assert.Equal(Find("Spawner1").transform, enemy.transform.parent);
        float distance = (enemy.transform.position - Find("P1").transform.position).magnitude;
        Run("wait 1");
        // Enemies close on P1 at about 5 units per second, checked to one decimal.
        Assert.Equal(distance - 5, (enemy.transform.position - Find("P1").transform.position).magnitude, 1);
        Run("press Escape");
        Vector3 paused = enemy.transform.position;
        // While paused, the enemy stays put and no second enemy spawns over 6 s.
        Run("wait 6");
        Assert.Equal(paused, enemy.transform.position);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<EnemyAI>());
        Run("click Resume", "hold Space", "wait 1.8", "release Space");
        Assert.True(Shown("Spawner2"));
        Assert.False(Shown("Spawner3"));
        Run("touch EnemyShield P1Weak", "wait 0.02");
        Assert.Equal("Vidas: 4", TextOf("P1Lives"));
        GameObject weak = Find("EnemyWeak");
        // Once P1's immunity ends, an enemy touching its own weak spot does nothing, while a later
        // hit on P1 still costs a life.
        Run("wait 3.1", "touch EnemyShield EnemyWeak", "wait 2.1", "touch EnemyShield P1Weak", "wait 0.02");
        Assert.Equal("Vidas: 3", TextOf("P1Lives"));
        Assert.True(weak != null);
        Run("touch P1Shield EnemyWeak", "wait 0.02");
        // Unity's overloaded equality makes a destroyed object compare equal to null, so this
        // shows the enemy's weak spot was destroyed.
        Assert.True(weak == null);
    }
}
