using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class Scenes
{
    // The life count that the Showdown scenes' manager holds.
    public static int lives = 5;

    // Scenes 2 to 5 and 7 to 10 are the rounds for 1 to 4 players; 6 and 11 their sudden deaths,
    // with all four players.
    static void Rounds()
    {
        // players copies n on each pass. The lambdas run later, when a scene loads, and if they
        // captured n they would all see its final value of 5. For example, n = 3 gives scenes 4
        // and 9.
        for (int n = 1; n <= 4; n++)
        {
            int players = n;
            PlayerLoop.scenes[1 + n] = () => Puzzle(players, false);
            PlayerLoop.scenes[6 + n] = () => Showdown(players, false);
        }
        // These are set after the loop, which never reaches 6 or 11.
        PlayerLoop.scenes[6] = () => Puzzle(4, true);
        PlayerLoop.scenes[11] = () => Showdown(4, true);
    }

    // A Puzzle round: each player pushes their pieces into the goal and places a tile for each.
    // P#Complete holds the player, their pieces and their canvas.
    static void Puzzle(int players, bool suddenDeath)
    {
        GameManagerPuzzle manager = Round<GameManagerPuzzle>();
        SOCharacter[] characters = Characters();
        GameObject goal = Make("Goal");
        goal.tag = "Finish";
        // Touch needs a collider on both objects, so the goal and each piece get one.
        goal.AddComponent<BoxCollider>();
        GameObject[] all = new GameObject[players];
        for (int p = 1; p <= players; p++)
        {
            GameObject group = Make($"P{p}Complete");
            GameObject player = all[p - 1] = Player(p, group, characters);
            // Sudden death gives one piece and a round gives four, named P1Piece1 to P1Piece4 for
            // P1.
            GameObject[] pieces = Enumerable.Range(1, suddenDeath ? 1 : 4).Select(i => Make($"P{p}Piece{i}", group)).ToArray();
            foreach (GameObject piece in pieces)
            {
                piece.tag = "Puzzle";
                piece.AddComponent<Rigidbody>();
                piece.AddComponent<BoxCollider>();
                Add<Puzzle>(piece, "player", player);
            }
            // The axis names are the ones the host's axis command takes, as in "axis HorizontalP1
            // 1".
            PuzzleController controller = Add<PuzzleController>(player, "solveIt", Picture($"P{p}Solve", player, false).gameObject, "allPuzzles", pieces,
                "actualCount", Label($"P{p}Count", player), "AxisHorizontal", "HorizontalP" + p, "AxisVertical", "VerticalP" + p, "playerName", "P" + p);
            // These are offsets from the player in the order up, left, down, right. P2 stands at
            // (20, 0, 0), so its slot 1 goes to (20, 1, 0). All four slots are made even when
            // sudden death gives one piece.
            Vector3[] slots = { new Vector3(0, 1, 0), new Vector3(-1, 0, 0), new Vector3(0, -1, 0), new Vector3(1, 0, 0) };
            for (int i = 1; i <= 4; i++)
            {
                Image slot = Picture($"P{p}Slot{i}", player);
                slot.transform.position = player.transform.position + slots[i - 1];
                Set(controller, "slot" + i, slot);
                Set(controller, "txtNumber" + i, Label($"P{p}Tile{i}", player, i.ToString(), false));
            }
            // This reads the Puzzle components added above, so the pieces must be set up first.
            Add<CharacterMovement>(player, "AxisHorizontal", "HorizontalP" + p, "AxisVertical", "VerticalP" + p, "puzzle", true,
                "puzzles", pieces.Select(piece => piece.GetComponent<Puzzle>()).ToArray());
            Canvas(manager, p, group, "scoreboardP");
            Set(manager, $"player{p}Complete", group);
        }
        Set(manager, "allPlayers", all);
    }

    // A Showdown round: each player's shield takes lives from the others' weak points; in a
    // one-player round the spawners send enemies. P# is the player's whole object.
    static void Showdown(int players, bool suddenDeath)
    {
        GameManagerShowdown manager = Round<GameManagerShowdown>();
        // lives is read when the scene is built, so a change shows only in the next Showdown scene
        // built.
        Set(manager, "playerLife", lives);
        SOCharacter[] characters = Characters();
        GameObject[] all = new GameObject[players];
        for (int p = 1; p <= players; p++)
        {
            GameObject player = all[p - 1] = Player(p, null, characters);
            Add<ShowdownController>(player, "hitWarning", Picture($"P{p}Hit", player, false).gameObject, "actualCount", Label($"P{p}Lives", player), "playerName", "P" + p);
            Add<CharacterMovement>(player, "AxisHorizontal", "HorizontalP" + p, "AxisVertical", "VerticalP" + p, "showdown", true);
            Guard($"P{p}Shield", player, "Untagged", false);
            // Each player's weak point gets its own tag, as in Weak Point P2.
            Guard($"P{p}Weak", player, "Weak Point P" + p, false).AddComponent<WeakSpot>();
            Canvas(manager, p, player, "placementP");
            Set(manager, $"player{p}GO", player);
        }
        // An asset is out of the scene, so the enemy's own components never get Awake or Update.
        // Only the copies Instantiate makes run.
        GameObject enemy = PlayerLoop.Asset("Enemy");
        enemy.AddComponent<NavMeshAgent>();
        enemy.AddComponent<EnemyAI>();
        Guard("EnemyShield", enemy, "Shield", true);
        Guard("EnemyWeak", enemy, "Weak Point AI", false);
        // Six inactive spawners stand in a row at z 40. Spawner 3 is at (30, 0, 40).
        for (int s = 1; s <= 6; s++)
        {
            GameObject spawner = Make("Spawner" + s, null, false);
            spawner.transform.position = new Vector3(s * 10, 0, 40);
            Add<SpawnerAIShowdown>(spawner, "enemyAI", enemy);
            Set(manager, "spawner" + s, spawner);
        }
        Set(manager, "allPlayers", all);
    }

    // A shield (a trigger) or a weak spot, under a player or an enemy.
    static GameObject Guard(string name, GameObject owner, string tag, bool ai)
    {
        GameObject go = Make(name, owner);
        go.tag = tag;
        // Only shields are triggers. A touch involving a shield sends OnTriggerEnter, and weak
        // spot against weak spot sends OnCollisionEnter.
        go.AddComponent<BoxCollider>().isTrigger = name.EndsWith("Shield");
        go.AddComponent<MeshRenderer>();
        if (name.EndsWith("Shield")) Add<Shield>(go, "isAI", ai);
        return go;
    }

    static GameObject Player(int p, GameObject parent, SOCharacter[] characters)
    {
        GameObject player = Make("P" + p, parent);
        // Players stand 10 apart on x, with P1 at (10, 0, 0) and P4 at (40, 0, 0).
        player.transform.position = new Vector3(p * 10, 0, 0);
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>();
        Add<AssignCharacter>(player, "characters", characters, "headPosition", Make($"P{p}Head", player), "playerID", p);
        return player;
    }

    // What both kinds of round hold: the manager, sounds, loader, winner texts, pause menu, back
    // button, cameras, starting panel, fade and countdown.
    static T Round<T>() where T : MonoBehaviour, new()
    {
        T manager = Make("GameManager").AddComponent<T>();
        Sounds("Mini Starter", "Normal Game Song", "Sudden Death Song", "Game Done", "Winner Song");
        LevelLoader loader = Loader();
        GameObject pause = Make("PauseMenu", null, false);
        Set(manager, "pauseMenu", pause);
        Set(manager, "btnResume", Press("Resume", pause));
        // The back button returns to scene 1, the menu, and starts hidden.
        Button back = Press("Back", null, () => loader.LoadLevel(1));
        back.gameObject.SetActive(false);
        Set(manager, "btnBack", back);
        Set(manager, "game", Label("GameOver", null, "¡Se acabó!", false));
        Set(manager, "txtWinner", Label("Winner", null, "", false));
        Set(manager, "logo", Picture("Logo").gameObject);
        // The spectator camera is on from the start, and the winner camera starts inactive.
        Set(manager, "spectator", Make("SpectatorCamera").AddComponent<Camera>());
        Set(manager, "winnerCamera", Make("WinnerCamera", null, false).AddComponent<Camera>());
        Set(manager, "startingPanel", Make("StartingPanel"));
        Set(manager, "transitionImage", Picture("Fade"));
        Set(manager, "theFinalCountdown", Label("Countdown", null));
        return manager;
    }

    // A player's canvas: their place in the ranking and the round clock.
    static void Canvas(MonoBehaviour manager, int p, GameObject parent, string place)
    {
        GameObject canvas = Make($"P{p}Canvas", parent);
        // Field names join a prefix and the player number. With place "placementP" and p = 2, the
        // label goes to placementP2 and the clock to timerLeftP2.
        Set(manager, "player" + p, canvas);
        Set(manager, place + p, Label($"P{p}Position", canvas));
        Set(manager, "timerLeftP" + p, Label($"P{p}Clock", canvas));
    }
}
