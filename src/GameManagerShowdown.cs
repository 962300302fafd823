/*
 * Runs a timed match for up to four players. It sets each player's lives, counts down and fades
 * before the start, ticks the match clock, and decides the result when the clock expires or too
 * few players remain. PlayerPrefs drive the setup: a non-empty "Sudden Death" value holds
 * whitespace-separated player tags for a tie-break rematch with one life and a 61-second clock,
 * and "Game Mode" selects how winners and ties are resolved. Other scripts read the public done,
 * paused, start and remain flags to know when to act. Each frame, Update first calls
 * StartEndTransition, then handles either the end screen or, once started, the clock, pausing and
 * enemy spawners.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManagerShowdown : MonoBehaviour
{
    [Header("Players Prefab")]
    [SerializeField]
    public GameObject[] allPlayers;
    [Header("Specify Every Player life")]
    [SerializeField]
    private int playerLife;
    [Header("Winner")]
    [SerializeField]
    private Text game, txtWinner;
    [Header("Pause Menu")]
    [SerializeField]
    private Button btnResume, btnBack;
    [SerializeField]
    private GameObject pauseMenu, logo;
    [Header("All Players")]
    [SerializeField]
    private GameObject player1;
    [SerializeField]
    private GameObject player1GO, player2, player2GO, player3, player3GO, player4, player4GO;
    [SerializeField]
    private Text placementP1, placementP2, placementP3, placementP4, timerLeftP1, timerLeftP2, timerLeftP3, timerLeftP4;
    [Header("UI Related")]
    [SerializeField]
    private Camera spectator, winnerCamera;
    [SerializeField]
    private GameObject startingPanel;
    [SerializeField]
    private Image transitionImage;
    [SerializeField]
    private Text theFinalCountdown;
    [Header("AI Related (If needed with a NavMesh generated)")]
    [SerializeField]
    private GameObject spawner1;
    [SerializeField]
    private GameObject spawner2, spawner3, spawner4, spawner5, spawner6;
    private AudioManager audioManager;

    [HideInInspector]
    public GameObject winner;
    [HideInInspector]
    public bool done, paused, start, one, two, three, four;
    [HideInInspector]
    public string nameWinner;
    [HideInInspector]
    public int remain;

    /// <summary>
    /// countdown is the match clock in seconds. It starts at 361 so the first shown value truncates
    /// to 360, which reads "06:00". timer first counts down the pre-game delay, then counts up
    /// after the end to time the winner sequence.
    /// </summary>
    private float countdown = 361, timer;
    private ShowdownController controlP1, controlP2, controlP3, controlP4;
    private int countPlayers, repeatedScores, countSpawners;
    /// <summary>
    /// A value of -1 marks that the result has not been computed yet. Any life count of zero or
    /// more replaces it.
    /// </summary>
    private int maxScore = -1;
    /// <summary>
    /// positions and players are parallel arrays sized to countPlayers, holding life counts and
    /// player tags in matching slots.
    /// </summary>
    private int[] positions;
    private string[] players;
    private bool doOnce, anotherDoOnce;
    /// <summary>
    /// Holds the last team-mode text built by GetResult, which Update splits to compare with the
    /// tied players.
    /// </summary>
    private string reference = "";

    private void Awake()
    {
        // Sudden death overrides the inspector value with a single life. Otherwise values outside
        // 3..10 fall back to 3, so 12 becomes 3.
        if (PlayerPrefs.GetString("Sudden Death") != "")
        {
            playerLife = 1;
        }
        else
        {
            if (playerLife < 3 || playerLife > 10)
            {
                playerLife = 3;
            }
        }
    }

    private void Start()
    {
        audioManager = FindObjectOfType<AudioManager>();

        btnResume.onClick.AddListener(Continue);
        // Gives the end camera a target before any result exists, using whichever
        // ShowdownController is found first.
        winner = FindObjectOfType<ShowdownController>().gameObject;
        Cursor.lockState = CursorLockMode.Locked;
        done = false;
        paused = false;
        // This is the pre-game delay in seconds, counted down by StartEndTransition.
        timer = 13;

        // Only the first four entries of allPlayers get controllers and lives. Slot i maps to
        // controlP(i+1).
        for (int i = 0; i < allPlayers.Length; i++)
        {
            if (i == 0)
            {
                controlP1 = allPlayers[i].GetComponent<ShowdownController>();
                controlP1.count = playerLife;
                controlP1.actualCount.text = "Vidas: " + playerLife;
            }

            if (i == 1)
            {
                controlP2 = allPlayers[i].GetComponent<ShowdownController>();
                controlP2.count = playerLife;
                controlP2.actualCount.text = "Vidas: " + playerLife;
            }

            if (i == 2)
            {
                controlP3 = allPlayers[i].GetComponent<ShowdownController>();
                controlP3.count = playerLife;
                controlP3.actualCount.text = "Vidas: " + playerLife;
            }

            if (i == 3)
            {
                controlP4 = allPlayers[i].GetComponent<ShowdownController>();
                controlP4.count = playerLife;
                controlP4.actualCount.text = "Vidas: " + playerLife;
            }
        }

        if (PlayerPrefs.GetString("Sudden Death") == "")
        {
            if (controlP1 != null) countPlayers++;
            if (controlP2 != null) countPlayers++;
            if (controlP3 != null) countPlayers++;
            if (controlP4 != null) countPlayers++;
        }
        else
        {
            countdown = 61;
            // Split() with no arguments breaks on whitespace, so a stored value like "P1 P3"
            // yields two tags. Unknown tokens are ignored, and only listed players are counted.
            string[] temp = PlayerPrefs.GetString("Sudden Death").Split();
            for (int i = 0; i < temp.Length; i++)
            {
                if (temp[i] == "P1")
                {
                    countPlayers++;
                    one = true;
                }
                else if (temp[i] == "P2")
                {
                    countPlayers++;
                    two = true;
                }
                else if (temp[i] == "P3")
                {
                    countPlayers++;
                    three = true;
                }
                else if (temp[i] == "P4")
                {
                    countPlayers++;
                    four = true;
                }
            }

            // Players left out of the tie-break have their objects destroyed.
            if (!one)
                Destroy(player1GO);
            if (!two)
                Destroy(player2GO);
            if (!three)
                Destroy(player3GO);
            if (!four)
                Destroy(player4GO);
        }

        // Both arrays are sized here, before SortPlayers writes one slot per counted player.
        // remain starts equal to that count.
        positions = new int[countPlayers];
        players = new string[countPlayers];
        remain = countPlayers;
        audioManager.Play("Mini Starter");
    }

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
    /// Fills positions and players with each participant's life count, sorts them by lives, and
    /// writes "Posición: n" onto each placement label. In normal mode a player takes part when its
    /// placement label is assigned; in sudden death, when its tag appears in the stored list.
    /// </summary>
    public void SortPlayers()
    {
        int pos = 0;

        if (PlayerPrefs.GetString("Sudden Death") == "")
        {
            if (placementP1 != null)
            {
                positions[pos] = controlP1.count;
                players[pos++] = "P1";
            }

            if (placementP2 != null)
            {
                positions[pos] = controlP2.count;
                players[pos++] = "P2";
            }

            if (placementP3 != null)
            {
                positions[pos] = controlP3.count;
                players[pos++] = "P3";
            }

            if (placementP4 != null)
            {
                positions[pos] = controlP4.count;
                players[pos++] = "P4";
            }
        }
        else
        {
            string[] temp = PlayerPrefs.GetString("Sudden Death").Split();
            for (int i = 0; i < temp.Length; i++)
            {
                if (temp[i] == "P1")
                {
                    positions[pos] = controlP1.count;
                    players[pos++] = "P1";
                }

                if (temp[i] == "P2")
                {
                    positions[pos] = controlP2.count;
                    players[pos++] = "P2";
                }

                if (temp[i] == "P3")
                {
                    positions[pos] = controlP3.count;
                    players[pos++] = "P3";
                }

                if (temp[i] == "P4")
                {
                    positions[pos] = controlP4.count;
                    players[pos++] = "P4";
                }
            }
        }

        // Swapping whenever positions[i] > positions[j] over all pairs leaves the array in
        // descending order. For example, [1,3,2] becomes [3,1,2] at i=1, then [3,2,1] at i=2. Tags
        // move with their counts.
        for (int i = 0; i < positions.Length; i++)
        {
            for (int j = 0; j < positions.Length; j++)
            {
                if (positions[i] > positions[j])
                {
                    int temp = positions[i];
                    positions[i] = positions[j];
                    positions[j] = temp;
                    string holder = players[i];
                    players[i] = players[j];
                    players[j] = holder;
                }
            }
        }

        // Places are numbered from 1 by sorted index, so players with equal lives still get
        // different place numbers.
        int num = 1;

        for (int i = 0; i < positions.Length; i++)
        {
            string occupied = "Posición: " + num++;

            if (players[i] == "P1")
            {
                placementP1.text = occupied;
            }
            else if (players[i] == "P2" && placementP2 != null)
            {
                placementP2.text = occupied;
            }
            else if (players[i] == "P3" && placementP3 != null)
            {
                placementP3.text = occupied;
            }
            else if (players[i] == "P4" && placementP4 != null)
            {
                placementP4.text = occupied;
            }
        }
    }

    /// <summary>
    /// Builds the winner text from nameWinner, and for the two team modes from the "Outcome
    /// Generated" PlayerPrefs string. Team-mode text is also stored in reference so Update can
    /// compare it with the tied players.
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
                string[] temp = PlayerPrefs.GetString("Outcome Generated").Split();
                string res = "";
                int counter = 0;
                bool found = false;
                // A token containing "|" anywhere marks a two-team layout. Without one, the text
                // is handled as Boss Fight, whichever of the two modes was actually set.
                for (int i = 0; i < temp.Length; i++)
                {
                    if (temp[i].Contains("|"))
                    {
                        res = "Duos Duel";
                        break;
                    }

                    res = "Boss Fight";
                }

                if (res == "Duos Duel")
                {
                    res = "";

                    // Tags are gathered in pairs, and counter 3 clears res to start the second
                    // pair. For a stored outcome "P1 P3 | P2 P4" with winner P2, the first pair
                    // lacks P2 and is dropped. The loop stops after P4 with res "P2 | P4 | ".
                    for (int i = 0; i < temp.Length; i++)
                    {
                        if (temp[i] == "P1" || temp[i] == "P2" || temp[i] == "P3" || temp[i] == "P4")
                        {
                            counter++;

                            if (temp[i] == nameWinner)
                            {
                                found = true;
                            }

                            if (counter == 3)
                            {
                                res = "";
                            }

                            res += temp[i] + " | ";

                            if (counter % 2 == 0 & found) break;
                        }
                    }
                    txtWinner.text = "Equipo ganador:\n| " + res;
                }
                else
                {
                    res = "";

                    // Walks the player tags in order. Reaching nameWinner stops with the boss-wins
                    // message naming it. Each earlier tag overwrites res with the team-wins
                    // message naming that tag, so the last tag seen before stopping is named.
                    for (int i = 0; i < temp.Length; i++)
                    {
                        if (temp[i] == "P1" || temp[i] == "P2" || temp[i] == "P3" || temp[i] == "P4")
                        {
                            if (temp[i] == nameWinner)
                            {
                                res = "¡Wow! " + temp[i] + " les ganó a todos.\nEl jefe gana.";
                                break;
                            }

                            res = "¡Felicidades! Han derrotado a " + temp[i] + "\nEl equipo gana.";
                        }
                    }

                    txtWinner.text = res;
                }

                reference = res;
                break;
        }
    }

    /// <summary>
    /// Before the start, fades the transition image out and counts down to the match. After the
    /// start, fades it back in and loads level 11 only when the clock has run out, the result is
    /// not done, and the post-match timer has reached 3 seconds.
    /// </summary>
    private void StartEndTransition()
    {
        Color alpha = transitionImage.color;

        if (!start)
        {
            if (alpha.a > 0)
            {
                // Dividing by 2 makes a full fade between alpha 1 and 0 take two seconds. The
                // closing fade-in uses the same rate.
                alpha.a -= Time.deltaTime / 2f;
                transitionImage.color = alpha;
            }
            else if (transitionImage.gameObject.activeSelf)
            {
                transitionImage.gameObject.SetActive(false);
            }

            timer -= Time.deltaTime;
            // The cast truncates toward zero, so the message shows 5 down to 1 while timer is
            // between 1 and 6. Timer values in [0,1) show the go message below. The timer < 0 test
            // must come before (int)timer == 0, because -0.5 also truncates to 0.
            if ((int)timer < 6 && (int)timer > 0)
            {
                theFinalCountdown.text = "El juego comenzará en " + (int)timer + "s";
            }
            else if (timer < 0)
            {
                startingPanel.SetActive(false);
                theFinalCountdown.gameObject.SetActive(true);
                // Setting start lets EnemyAI, the spawners and Update's running branch begin. The
                // music depends on whether this is a sudden-death round.
                start = true;

                if (PlayerPrefs.GetString("Sudden Death") == "")
                {
                    audioManager.Play("Normal Game Song");
                }
                else
                {
                    audioManager.Play("Sudden Death Song");
                }
            }
            else if ((int)timer == 0)
            {
                if (PlayerPrefs.GetString("Sudden Death") == "")
                {
                    theFinalCountdown.text = "¡Vamoooooos!";
                }
                else
                {
                    theFinalCountdown.text = "¡A ganaaaaaaar!";
                }
            }
        }
        else if ((int)timer < 3 || countdown > 0 || done)
        {
            return;
        }
        else
        {
            transitionImage.gameObject.SetActive(true);
            if (alpha.a < 1)
            {
                alpha.a += Time.deltaTime / 2f;
                transitionImage.color = alpha;
            }
            else
            {
                FindObjectOfType<LevelLoader>().LoadLevel(11);
            }
        }
    }

    private void Update()
    {
        StartEndTransition();

        // The match ends when the result is already done, the clock has expired, no one is left,
        // or only one player is left outside Solitaire. Solitaire keeps running with one player
        // remaining.
        if (done || countdown <= 0 || (remain == 1 && PlayerPrefs.GetString("Game Mode") != "Solitaire") || remain <= 0)
        {
            spectator.gameObject.SetActive(false);
            winnerCamera.gameObject.SetActive(true);

            // doOnce swaps the match music for the end sound on the first ending frame only.
            if (!doOnce)
            {
                if (PlayerPrefs.GetString("Sudden Death") == "")
                {
                    audioManager.Stop("Normal Game Song");
                }
                else
                {
                    audioManager.Stop("Sudden Death Song");
                }
                audioManager.Play("Game Done");
                doOnce = true;
            }

            // With at least one player, the first pass sets maxScore to 0 or more, so the result
            // is computed only once.
            if (maxScore == -1 && !done)
            {
                SortPlayers();
                string placements = "";
                // positions is sorted descending, so the first entry becomes the leader. Each
                // later entry with the same lives adds to repeatedScores and placements. For lives
                // P1 2, P2 2, P3 1, this gives maxScore 2, repeatedScores 1 and placements "P2 P1"
                // in sorted order.
                for (int i = 0; i < countPlayers; i++)
                {
                    if (positions[i] > maxScore)
                    {
                        if (players[i] == "P1")
                        {
                            winner = controlP1.gameObject;
                        }
                        if (players[i] == "P2" && controlP2 != null)
                        {
                            winner = controlP2.gameObject;
                        }
                        if (players[i] == "P3" && controlP3 != null)
                        {
                            winner = controlP3.gameObject;
                        }
                        if (players[i] == "P4" && controlP4 != null)
                        {
                            winner = controlP4.gameObject;
                        }

                        maxScore = positions[i];
                        repeatedScores = 0;
                        nameWinner = players[i];
                        placements = players[i];
                    }
                    else if (positions[i] == maxScore)
                    {
                        repeatedScores++;
                        placements += " " + players[i];
                    }
                }

                // No one left ends in a general draw, and a single leader ends the match.
                // Otherwise a tie starts a sudden-death rematch by writing the tied tags to
                // PlayerPrefs and leaving done false. This happens for any tie in Free For All,
                // three or more tied in Duos Duel, and four tied in Boss Fight.
                if (remain <= 0)
                {
                    done = true;
                    print("Todos muertos, empate general");
                }
                else if (repeatedScores == 0)
                {
                    done = true;
                    print("No hay empate, gana " + nameWinner);
                }
                else if (repeatedScores != 0 && PlayerPrefs.GetString("Game Mode") == "Free For All")
                {
                    PlayerPrefs.SetString("Sudden Death", placements);
                    print("Muerte súbita entre " + placements + " en Free For All");
                }
                else if (repeatedScores > 1 && PlayerPrefs.GetString("Game Mode") == "Duos Duel")
                {
                    PlayerPrefs.SetString("Sudden Death", placements);
                    print("Muerte súbita entre " + placements + " en Duos Duel");
                }
                else if (repeatedScores > 2 && PlayerPrefs.GetString("Game Mode") == "Boss Fight")
                {
                    PlayerPrefs.SetString("Sudden Death", placements);
                    print("Muerte súbita entre " + placements + " en Boss Fight");
                }
                else if (repeatedScores == 1 && PlayerPrefs.GetString("Game Mode") == "Duos Duel")
                {
                    // With exactly two tied in Duos Duel, the match ends only when both tied tags
                    // appear in the winning-team text, meaning the tied players are teammates.
                    GetResult();

                    string[] temp = reference.Split();
                    int match = 0;
                    for (int i = 0; i < temp.Length; i++)
                    {
                        // placements.Split() is recomputed on every test. It yields the same tags
                        // each time.
                        for (int j = 0; j < placements.Split().Length; j++)
                        {
                            if (temp[i] == placements.Split()[j])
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
                        PlayerPrefs.SetString("Sudden Death", placements);
                        print("Muerte súbita entre " + placements + " en Duos Duel");
                    }
                }
                else if (repeatedScores > 0 && repeatedScores < 3 && PlayerPrefs.GetString("Game Mode") == "Boss Fight")
                {
                    // With two or three tied in Boss Fight, the match ends only if none of the
                    // player tags in reference are among the tied players. Otherwise the tied
                    // players replay.
                    GetResult();

                    string[] temp = reference.Split();
                    bool match = false;

                    for (int i = 0; i < temp.Length; i++)
                    {
                        if (temp[i] == "P1" || temp[i] == "P2" || temp[i] == "P3" || temp[i] == "P4")
                        {
                            for (int j = 0; j < placements.Split().Length; j++)
                            {
                                if (temp[i] == placements.Split()[j])
                                {
                                    match = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (!match)
                    {
                        done = true;
                        print("No hay empate, gana " + nameWinner);
                    }
                    else
                    {
                        PlayerPrefs.SetString("Sudden Death", placements);
                        print("Muerte súbita entre " + placements + " en Boss Fight");
                    }
                }
            }

            // The cursor is freed and the HUD objects hidden every frame while the end screen
            // shows.
            Cursor.lockState = CursorLockMode.None;

            if (player1 != null) player1.SetActive(false);
            if (player2 != null) player2.SetActive(false);
            if (player3 != null) player3.SetActive(false);
            if (player4 != null) player4.SetActive(false);

            if (logo != null) logo.SetActive(false);

            // The timer counts up after the end. Once it reaches 3 seconds and the result is done,
            // the winner music starts once.
            timer += Time.deltaTime;
            if ((int)timer >= 3 && done)
            {
                if (!anotherDoOnce)
                {
                    audioManager.Stop("Game Done");
                    audioManager.Play("Winner Song");
                    anotherDoOnce = true;
                }

                // With no one remaining, the camera is not turned toward a winner.
                if (remain > 0) winnerCamera.transform.LookAt(winner.transform);

                // While the field of view is at least 5, it shrinks 10 degrees per second to zoom
                // in. The result text and back button are refreshed on each of those frames, and
                // "Sudden Death" is cleared so the next match starts in normal mode.
                if (winnerCamera.fieldOfView >= 5)
                {
                    PlayerPrefs.SetString("Sudden Death", "");
                    btnBack.gameObject.SetActive(true);
                    game.gameObject.SetActive(false);
                    txtWinner.gameObject.SetActive(true);

                    if (remain > 0) GetResult();
                    else txtWinner.text = "No hay jugadores en pie, empate general.";

                    winnerCamera.fieldOfView -= Time.deltaTime * 10;
                }
            }
            else
            {
                game.gameObject.SetActive(true);
            }
        }
        else if (start)
        {
            // Enemy spawners are used only when allPlayers has one entry or none. countSpawners
            // steps through the six spawners, enabling the next as the truncated clock drops below
            // 360, 300, 240, 180, 120 and 60 seconds, at most one per frame.
            if (allPlayers.Length <= 1)
            {
                switch (countSpawners)
                {
                    case 0:
                        if ((int)countdown < 360 && !spawner1.activeSelf)
                        {
                            spawner1.SetActive(true);
                            countSpawners++;
                        }
                        break;
                    case 1:
                        if ((int)countdown < 300 && !spawner2.activeSelf)
                        {
                            spawner2.SetActive(true);
                            countSpawners++;
                        }
                        break;
                    case 2:
                        if ((int)countdown < 240 && !spawner3.activeSelf)
                        {
                            spawner3.SetActive(true);
                            countSpawners++;
                        }
                        break;
                    case 3:
                        if ((int)countdown < 180 && !spawner4.activeSelf)
                        {
                            spawner4.SetActive(true);
                            countSpawners++;
                        }
                        break;
                    case 4:
                        if ((int)countdown < 120 && !spawner5.activeSelf)
                        {
                            spawner5.SetActive(true);
                            countSpawners++;
                        }
                        break;
                    case 5:
                        if ((int)countdown < 60 && !spawner6.activeSelf)
                        {
                            spawner6.SetActive(true);
                            countSpawners++;
                        }
                        break;
                    default:
                        break;
                }
            }
            // Escape only pauses. Unpausing happens through Continue, which Start binds to the
            // resume button.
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
                if (Input.GetKey(KeyCode.Space))
                {
                    // Holding Space drains the clock 35 times faster, so one real second removes
                    // 35 seconds.
                    countdown -= Time.deltaTime * 35;
                }
                else
                {
                    countdown -= Time.deltaTime;
                }

                Cursor.lockState = CursorLockMode.Locked;

                string countdownText;
                if (countdown <= 0)
                {
                    countdownText = "00:00";
                }
                else
                {
                    // The truncated seconds are shown as minutes and seconds, so 125.7 becomes
                    // "02:05".
                    countdownText = ((int)countdown / 60).ToString("00") + ":" + ((int)countdown % 60).ToString("00");
                }

                if (timerLeftP1 != null)
                    timerLeftP1.text = countdownText;
                if (timerLeftP2 != null)
                    timerLeftP2.text = countdownText;
                if (timerLeftP3 != null)
                    timerLeftP3.text = countdownText;
                if (timerLeftP4 != null)
                    timerLeftP4.text = countdownText;
            }
        }
    }
}
