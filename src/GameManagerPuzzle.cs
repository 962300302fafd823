/*
 * Runs a timed puzzle round for up to four players, covering the faded pre-start countdown, the
 * match clock and pause menu, ranking by each PuzzleController's count, and the end sequence.
 * Update calls StartEndTransition every frame. It then either plays the round or, once done is set
 * or the clock runs out, ranks players once and resolves the result. A clear winner sets done and
 * the winner camera zooms in. An allowed tie is written to the Sudden Death preference and
 * StartEndTransition loads level 6. When that preference is set, Start shortens the clock and
 * limits the field to the listed players.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManagerPuzzle : MonoBehaviour
{
    [Header("Players Prefab")]
    [SerializeField] private GameObject[] allPlayers;
    [Header("Winner")]
    [SerializeField] private Text game;
    [SerializeField] private Text txtWinner;
    [Header("Pause Menu")]
    [SerializeField] private Button btnResume;
    [SerializeField] private Button btnBack;
    [SerializeField] private GameObject pauseMenu;
    [SerializeField] private GameObject logo;
    [Header("All Players' Canvas (Complete is for Sudden Death)")]
    [SerializeField] private GameObject player1;
    [SerializeField] private GameObject player1Complete;
    [SerializeField] private GameObject player2;
    [SerializeField] private GameObject player2Complete;
    [SerializeField] private GameObject player3;
    [SerializeField] private GameObject player3Complete;
    [SerializeField] private GameObject player4;
    [SerializeField] private GameObject player4Complete;
    [SerializeField] private Text scoreboardP1;
    [SerializeField] private Text scoreboardP2;
    [SerializeField] private Text scoreboardP3;
    [SerializeField] private Text scoreboardP4;
    [SerializeField] private Text timerLeftP1;
    [SerializeField] private Text timerLeftP2;
    [SerializeField] private Text timerLeftP3;
    [SerializeField] private Text timerLeftP4;
    [Header("UI Related")]
    [SerializeField] private Camera spectator;
    [SerializeField] private Camera winnerCamera;
    [SerializeField] private GameObject startingPanel;
    [SerializeField] private Image transitionImage;
    [SerializeField] private Text theFinalCountdown;

    private AudioManager audioManager;
    [HideInInspector] public GameObject winner;
    /// <summary>
    /// CharacterMovement reads these to gate input. start turns true when the pre-start timer drops
    /// below zero, paused is set by Escape and cleared by Continue, and done marks a settled
    /// winner.
    /// </summary>
    [HideInInspector] public bool done, paused, start;
    /// <summary>
    /// Set in Start for each player tag in the Sudden Death preference; they stay false in a normal
    /// round.
    /// </summary>
    [HideInInspector] public bool one, two, three, four;
    [HideInInspector] public string nameWinner;
    /// <summary>
    /// timer is the pre-start countdown from 13 seconds and, after the round ends, counts back up
    /// to time the end sequence. countdown is the match clock in seconds: 361 normally and 61 in
    /// sudden death.
    /// </summary>
    private float timer, countdown = 361;
    /// <summary>
    /// Stays -1 until the end-of-round ranking runs, so that block executes only once; afterwards
    /// it holds the top count.
    /// </summary>
    private int maxScore = -1;
    /// <summary>
    /// Holds the last text built by GetResult; the tie checks in Update split it on whitespace to
    /// find player tags.
    /// </summary>
    private string reference = "";
    private PuzzleController controlP1, controlP2, controlP3, controlP4;
    private int countPlayers, repeatedScores;
    /// <summary>
    /// Parallel arrays sized to countPlayers: positions[i] is the count of the player tagged
    /// players[i].
    /// </summary>
    private int[] positions;
    private string[] players;
    private bool doOnce, anotherDoOnce;

    void Start()
    {
        audioManager = FindObjectOfType<AudioManager>();
        btnResume.onClick.AddListener(Continue);
        // Any PuzzleController serves as the default winner, so the winner camera has a target
        // even if ranking is skipped.
        winner = FindObjectOfType<PuzzleController>().gameObject;
        Cursor.lockState = CursorLockMode.Locked;
        done = false;
        paused = false;
        timer = 13;

        // Only the first four entries are used, with allPlayers[0] becoming P1 and so on. An entry
        // without a PuzzleController leaves its slot null.
        for (int i = 0; i < allPlayers.Length; i++)
        {
            if (i == 0) controlP1 = allPlayers[i].GetComponent<PuzzleController>();
            if (i == 1) controlP2 = allPlayers[i].GetComponent<PuzzleController>();
            if (i == 2) controlP3 = allPlayers[i].GetComponent<PuzzleController>();
            if (i == 3) controlP4 = allPlayers[i].GetComponent<PuzzleController>();
        }

        if (PlayerPrefs.GetString("Sudden Death") == "")
        {
            // In a normal round, every slot with a controller takes part.
            if (controlP1 != null) countPlayers++;
            if (controlP2 != null) countPlayers++;
            if (controlP3 != null) countPlayers++;
            if (controlP4 != null) countPlayers++;
        }
        else
        {
            countdown = 61;
            // Split(null) splits on whitespace, so the preference is a space-separated list such
            // as "P2 P3". Only recognised tags are counted.
            string[] tags = PlayerPrefs.GetString("Sudden Death").Split(null);

            for (int i = 0; i < tags.Length; i++)
            {
                if (tags[i] == "P1")
                {
                    countPlayers++;
                    one = true;
                }
                else if (tags[i] == "P2")
                {
                    countPlayers++;
                    two = true;
                }
                else if (tags[i] == "P3")
                {
                    countPlayers++;
                    three = true;
                }
                else if (tags[i] == "P4")
                {
                    countPlayers++;
                    four = true;
                }
            }

            // Sudden-death canvases of players outside the tie are removed.
            if (!one) Destroy(player1Complete);
            if (!two) Destroy(player2Complete);
            if (!three) Destroy(player3Complete);
            if (!four) Destroy(player4Complete);
        }

        // SortPlayers writes into these arrays, so they must exist before the first call.
        positions = new int[countPlayers];
        players = new string[countPlayers];
        SortPlayers();
        audioManager.Play("Mini Starter");
    }

    /// <summary>
    /// Handles both screen transitions. Before start, it fades the overlay out, counts timer down
    /// and opens the round once timer goes negative. After start, it fades the overlay back in and
    /// then loads level 6, once the clock has run out, done is still false and the end timer has
    /// passed 3 seconds.
    /// </summary>
    private void StartEndTransition()
    {
        Color color = transitionImage.color;

        if (!start)
        {
            if (color.a > 0)
            {
                // Alpha drops by half a unit per second, so a full fade takes 2 seconds.
                color.a -= Time.deltaTime / 2f;
                transitionImage.color = color;
            }
            else if (transitionImage.gameObject.activeSelf) transitionImage.gameObject.SetActive(false);

            timer -= Time.deltaTime;

            // The cast truncates, so timer 5.7 shows 5; the message covers whole values 5 down to
            // 1.
            if ((int)timer < 6 && (int)timer > 0)
                theFinalCountdown.text = "El juego comenzará en " + (int)timer + "s";
            // This branch sets start, so it runs on a single frame. It leaves timer just below
            // zero, where the end sequence later resumes counting.
            if (timer < 0)
            {
                startingPanel.SetActive(false);
                theFinalCountdown.gameObject.SetActive(true);
                start = true;

                if (PlayerPrefs.GetString("Sudden Death") == "") audioManager.Play("Normal Game Song");
                else audioManager.Play("Sudden Death Song");
            }
            else if ((int)timer == 0)
            {
                // Reached while timer is between 0 and 1, since negative values are taken by the
                // branch above.
                if (PlayerPrefs.GetString("Sudden Death") == "") theFinalCountdown.text = "¡Vamoooooos!";
                else theFinalCountdown.text = "¡A ganaaaaaaar!";
            }
        }
        else if ((int)timer >= 3 && countdown <= 0 && !done)
        {
            // Runs when the clock has expired without a settled winner, as after a tie written to
            // the Sudden Death preference. The level loads once alpha reaches 1, two seconds into
            // the fade.
            transitionImage.gameObject.SetActive(true);
            if (color.a < 1)
            {
                color.a += Time.deltaTime / 2f;
                transitionImage.color = color;
            }
            else FindObjectOfType<LevelLoader>().LoadLevel(6);
        }
    }

    /// <summary>
    /// Resume button handler registered in Start. It clears paused and restores the HUD that the
    /// pause branch of Update hid.
    /// </summary>
    private void Continue()
    {
        paused = false;
        pauseMenu.SetActive(false);

        if (player1 != null) player1.SetActive(true);
        if (player2 != null) player2.SetActive(true);
        if (player3 != null) player3.SetActive(true);
        if (player4 != null) player4.SetActive(true);
        if (logo != null) logo.SetActive(true);
    }

    /// <summary>
    /// StartEndTransition runs first each frame. Once done is true or the clock is at or below
    /// zero, the end branch takes priority over normal play and keeps running every frame.
    /// </summary>
    void Update()
    {
        StartEndTransition();

        if (done || countdown <= 0)
        {
            spectator.gameObject.SetActive(false);
            winnerCamera.gameObject.SetActive(true);

            // Swaps the round music for the end jingle once per round.
            if (!doOnce)
            {
                if (PlayerPrefs.GetString("Sudden Death") == "") audioManager.Stop("Normal Game Song");
                else audioManager.Stop("Sudden Death Song");

                audioManager.Play("Game Done");
                doOnce = true;
            }

            // Ranks players once the clock expires. If done was already true on entry (it is
            // public), ranking is skipped and winner keeps its current value.
            if (maxScore == -1 && !done)
            {
                SortPlayers();
                string stringScore = "";

                // positions is sorted highest first, so the first entry sets maxScore and later
                // equal entries are ties. For example, counts P1 4, P2 6, P3 6 sort to P2, P3, P1.
                // That gives nameWinner P2, stringScore "P2 P3" and repeatedScores 1.
                for (int i = 0; i < countPlayers; i++)
                {
                    if (positions[i] > maxScore)
                    {
                        if (players[i] == "P1") winner = controlP1.gameObject;
                        if (players[i] == "P2" && controlP2 != null) winner = controlP2.gameObject;
                        if (players[i] == "P3" && controlP3 != null) winner = controlP3.gameObject;
                        if (players[i] == "P4" && controlP4 != null) winner = controlP4.gameObject;

                        maxScore = positions[i];
                        repeatedScores = 0;
                        nameWinner = players[i];
                        stringScore = players[i];
                    }
                    else if (positions[i] == maxScore)
                    {
                        repeatedScores++;
                        stringScore += " " + players[i];
                    }
                }

                // repeatedScores is the number of players tied with the leader, minus one. Free
                // For All goes to sudden death on any tie, Duos Duel when three or more tie, and
                // Boss Fight only when all four tie. Smaller ties in the last two modes are
                // checked below.
                if (repeatedScores == 0)
                {
                    done = true;
                    print("No hay empate, gana " + nameWinner);
                }
                else if (repeatedScores != 0 && PlayerPrefs.GetString("Game Mode") == "Free For All")
                {
                    PlayerPrefs.SetString("Sudden Death", stringScore);
                    print("Muerte súbita entre " + stringScore + " en " + PlayerPrefs.GetString("Game Mode"));
                }
                else if (repeatedScores > 1 && PlayerPrefs.GetString("Game Mode") == "Duos Duel")
                {
                    PlayerPrefs.SetString("Sudden Death", stringScore);
                    print("Muerte súbita entre " + stringScore + " en " + PlayerPrefs.GetString("Game Mode"));
                }
                else if (repeatedScores > 2 && PlayerPrefs.GetString("Game Mode") == "Boss Fight")
                {
                    PlayerPrefs.SetString("Sudden Death", stringScore);
                    print("Muerte súbita entre " + stringScore + " en " + PlayerPrefs.GetString("Game Mode"));
                }
                else if (repeatedScores == 1 && PlayerPrefs.GetString("Game Mode") == "Duos Duel")
                {
                    // For a two-way tie, GetResult stores the pair containing nameWinner in
                    // reference, and match counts the tied players found in it. If both are in
                    // that pair the round is settled; otherwise it goes to sudden death. For
                    // example, with reference "P2 | P4 | " and a P2 P3 tie, match is 1.
                    GetResult();
                    string[] winners = reference.Split(null);
                    int match = 0;

                    for (int i = 0; i < winners.Length; i++)
                    {
                        for (int j = 0; j < stringScore.Split(null).Length; j++)
                        {
                            if (winners[i] == stringScore.Split(null)[j])
                            {
                                match++;
                                break;
                            }
                        }
                    }

                    if (match > 1)
                    {
                        done = true;
                        print("No hay empate, gana " + nameWinner);
                    }
                    else
                    {
                        PlayerPrefs.SetString("Sudden Death", stringScore);
                        print("Muerte súbita entre " + stringScore + " en " + PlayerPrefs.GetString("Game Mode"));
                    }
                }
                else if (repeatedScores > 0 && repeatedScores < 3 && PlayerPrefs.GetString("Game Mode") == "Boss Fight")
                {
                    // For a tie of two or three, reference holds GetResult's message. isBoss turns
                    // true when a player tag named in that message is among the tied players,
                    // which forces sudden death; otherwise the round is settled.
                    GetResult();
                    string[] winners = reference.Split(null);
                    bool isBoss = false;

                    for (int i = 0; i < winners.Length; i++)
                        if (winners[i] == "P1" || winners[i] == "P2" || winners[i] == "P3" || winners[i] == "P4")
                            for (int j = 0; j < stringScore.Split(null).Length; j++)
                                if (winners[i] == stringScore.Split(null)[j])
                                {
                                    isBoss = true;
                                    break;
                                }

                    if (!isBoss)
                    {
                        done = true;
                        print("No hay empate, gana " + nameWinner);
                    }
                    else
                    {
                        PlayerPrefs.SetString("Sudden Death", stringScore);
                        print("Muerte súbita entre " + stringScore + " en " + PlayerPrefs.GetString("Game Mode"));
                    }
                }
            }

            // Frees the cursor and hides the player HUDs on every frame of the end sequence.
            Cursor.lockState = CursorLockMode.None;

            if (player1 != null) player1.SetActive(false);
            if (player2 != null) player2.SetActive(false);
            if (player3 != null) player3.SetActive(false);
            if (player4 != null) player4.SetActive(false);
            if (logo != null) logo.SetActive(false);

            // timer resumes from just below zero, so the winner shot starts about 3 seconds after
            // the round ends. Until then, or while done is false, the game label stays visible.
            timer += Time.deltaTime;
            if ((int)timer >= 3 && done)
            {
                if (!anotherDoOnce)
                {
                    audioManager.Stop("Game Done");
                    audioManager.Play("Winner Song");
                    anotherDoOnce = true;
                }

                winnerCamera.transform.LookAt(winner.transform);
                // Field of view shrinks 10 degrees per second until it falls below 10. Each frame
                // of the zoom clears the Sudden Death preference and rewrites the winner text.
                if (winnerCamera.fieldOfView >= 10)
                {
                    PlayerPrefs.SetString("Sudden Death", "");
                    btnBack.gameObject.SetActive(true);
                    game.gameObject.SetActive(false);
                    txtWinner.gameObject.SetActive(true);
                    GetResult();
                    winnerCamera.fieldOfView -= Time.deltaTime * 10;
                }
            }
            else game.gameObject.SetActive(true);
        }
        else if (start)
        {
            // Escape can only set paused; unpausing goes through the resume button.
            if (Input.GetKeyDown(KeyCode.Escape) && !paused)
            {
                paused = !paused;
            }

            if (paused)
            {
                Cursor.lockState = CursorLockMode.None;
                pauseMenu.SetActive(true);
                if (player1 != null) player1.SetActive(false);
                if (player2 != null) player2.SetActive(false);
                if (player3 != null) player3.SetActive(false);
                if (player4 != null) player4.SetActive(false);
                if (logo != null) logo.SetActive(false);
            }
            else
            {
                // Holding Space drains the clock 35 times faster. For example, countdown 361 shows
                // 06:01 (361 / 60 = 6, 361 % 60 = 1), and values at or below zero show 00:00.
                if (Input.GetKey(KeyCode.Space)) countdown -= Time.deltaTime * 35;
                else countdown -= Time.deltaTime;
                Cursor.lockState = CursorLockMode.Locked;
                string countdownText = countdown > 0 ? ((int)countdown / 60).ToString("00") + ":" + ((int)countdown % 60).ToString("00") : "00:00";
                if (timerLeftP1 != null) timerLeftP1.text = countdownText;
                if (timerLeftP2 != null) timerLeftP2.text = countdownText;
                if (timerLeftP3 != null) timerLeftP3.text = countdownText;
                if (timerLeftP4 != null) timerLeftP4.text = countdownText;
            }
        }
    }

    /// <summary>
    /// Copies each participating player's count into positions and players, sorts both from highest
    /// count down, and writes rank labels. Start calls it for the initial ranks, and Update calls
    /// it once at round end.
    /// </summary>
    public void SortPlayers()
    {
        int max = 0;

        if (PlayerPrefs.GetString("Sudden Death") == "")
        {
            // In a normal round, a player is included when its scoreboard text is assigned, and
            // then its controller must exist. The number included must not exceed countPlayers
            // from Start.
            if (scoreboardP1 != null)
            {
                positions[max] = controlP1.count;
                players[max++] = "P1";
            }
            if (scoreboardP2 != null)
            {
                positions[max] = controlP2.count;
                players[max++] = "P2";
            }
            if (scoreboardP3 != null)
            {
                positions[max] = controlP3.count;
                players[max++] = "P3";
            }
            if (scoreboardP4 != null)
            {
                positions[max] = controlP4.count;
                players[max++] = "P4";
            }
        }
        else
        {
            // In sudden death, the listed tags decide who is ranked, in list order.
            string[] tags = PlayerPrefs.GetString("Sudden Death").Split(null);

            for (int i = 0; i < tags.Length; i++)
            {
                if (tags[i] == "P1")
                {
                    positions[max] = controlP1.count;
                    players[max++] = "P1";
                }
                if (tags[i] == "P2")
                {
                    positions[max] = controlP2.count;
                    players[max++] = "P2";
                }
                if (tags[i] == "P3")
                {
                    positions[max] = controlP3.count;
                    players[max++] = "P3";
                }
                if (tags[i] == "P4")
                {
                    positions[max] = controlP4.count;
                    players[max++] = "P4";
                }
            }
        }

        // Swapping whenever positions[i] > positions[j] over all index pairs leaves descending
        // order. For example, [1,3,2] becomes [3,1,2] at i = 1 and [3,2,1] at i = 2. Player tags
        // are swapped alongside to stay paired.
        for (int i = 0; i < positions.Length; i++)
            for (int j = 0; j < positions.Length; j++)
                if (positions[i] > positions[j])
                {
                    int temp = positions[i];
                    positions[i] = positions[j];
                    positions[j] = temp;
                    string holder = players[i];
                    players[i] = players[j];
                    players[j] = holder;
                }

        // Ranks follow array order, so tied players still get distinct positions.
        for (int i = 0; i < positions.Length; i++)
        {
            string occupied = "Posición " + (i + 1);

            if (players[i] == "P1") scoreboardP1.text = occupied;
            else if (players[i] == "P2" && scoreboardP2 != null) scoreboardP2.text = occupied;
            else if (players[i] == "P3" && scoreboardP3 != null) scoreboardP3.text = occupied;
            else if (players[i] == "P4" && scoreboardP4 != null) scoreboardP4.text = occupied;
        }
    }

    /// <summary>
    /// Builds the winner text for the Game Mode preference. Only the team modes store it in
    /// reference; the others leave reference unchanged. Update also calls it during tie checks, so
    /// it can rewrite txtWinner before that label is shown.
    /// </summary>
    private void GetResult()
    {
        switch (PlayerPrefs.GetString("Game Mode"))
        {
            case "Solitaire":
            case "Free For All":
                txtWinner.text = "Ganador:\n" + nameWinner;
                break;
            case "Duos Duel":
            case "Boss Fight":
                string[] tags = PlayerPrefs.GetString("Outcome Generated").Split(null);
                string stringResult = "";
                int counter = 0;
                bool found = false;

                // The Outcome Generated preference is read as team pairs if any token contains
                // "|", and as a boss layout otherwise.
                for (int i = 0; i < tags.Length; i++)
                {
                    if (tags[i].Contains("|"))
                    {
                        stringResult = "Duos Duel";
                        break;
                    }
                    else stringResult = "Boss Fight";
                }

                if (stringResult == "Duos Duel")
                {
                    stringResult = "";

                    // Player tags are taken in pairs: the third tag starts the second pair, and
                    // the loop stops after the pair holding nameWinner. For example, tags P1 P3 P2
                    // P4 with winner P2 give "P2 | P4 | ".
                    for (int i = 0; i < tags.Length; i++)
                    {
                        if (tags[i] == "P1" || tags[i] == "P2" || tags[i] == "P3" || tags[i] == "P4")
                        {
                            counter++;

                            if (tags[i] == nameWinner) found = true;
                            if (counter == 3) stringResult = "";
                            stringResult += tags[i] + " | ";
                            if (counter % 2 == 0 && found)
                                break;
                        }
                    }

                    txtWinner.text = "Equipo ganador:\n| " + stringResult;
                }
                else
                {
                    stringResult = "";

                    // If nameWinner appears among the player tags, the message names it as beating
                    // everyone. Otherwise each tag overwrites the message, which ends up naming
                    // the last tag.
                    for (int i = 0; i < tags.Length; i++)
                    {
                        if (tags[i] == "P1" || tags[i] == "P2" || tags[i] == "P3" || tags[i] == "P4")
                        {
                            if (tags[i] == nameWinner)
                            {
                                stringResult = "¡Wow! " + tags[i] + " les ganó a todos.\nEl jefe gana.";
                                break;
                            }
                            stringResult = "¡Felicidades! Han derrotado a " + tags[i] + "\nEl equipo gana.";
                        }
                    }

                    txtWinner.text = stringResult;
                }
                // Kept for the tie checks in Update, which search it for player tags.
                reference = stringResult;
                break;
            default:
                break;
        }
    }
}
