/*
 * Runs a four-player local lobby and menu flow in Unity: players join in slot order by moving
 * their own input axes, pick characters, pick a mini-game, and a scene is then loaded by build
 * index. Update calls transitionMenu every frame to fade the full-screen panel. menuIndex, which
 * only AddOrSubstractMenuIndex changes, chooses between the lobby join/leave logic (below 2) and
 * character selection (2 or more). Public methods not called inside this class store choices in
 * PlayerPrefs, set miniChoose and set startGame. Once startGame is set, the next fade ends in
 * CheckPlayers, which maps the mini-game and the highest joined slot to a scene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps all menu state on one MonoBehaviour. Start must run before Update, because Update loops
/// over inputsArray and allImagesPlayers, which Start fills.
/// </summary>
public class MenuManager : MonoBehaviour
{
    #region Variables
    [Header("Players")]
    [SerializeField] private GameObject p1;
    [SerializeField] private GameObject p2;
    [SerializeField] private GameObject p3;
    [SerializeField] private GameObject p4;

    [Header("Game Mode Screen")]
    [SerializeField] private GameObject gameMode;
    [SerializeField] private GameObject randomizer;
    [SerializeField] private Image displayScreen;
    [SerializeField] private Button freeForAll;
    [SerializeField] private Button duosDuel;
    [SerializeField] private Button bossFight;
    [SerializeField] private Button solitaire;
    [SerializeField] private Button confirmSelection;
    [SerializeField] private Sprite renderSolitaire;
    [SerializeField] private Sprite renderBossFight;
    [SerializeField] private Sprite renderDuosDuel;
    [SerializeField] private Sprite renderFreeForAll;
    [SerializeField] private Sprite neutralRender;
    [SerializeField] private Text projectedResult;
    
    [Header("Character Selection")]
    [SerializeField] private GameObject characterSelection;
    [SerializeField] private Text description;
    [SerializeField] private Text projectedResultCharacter;
    
    [Header("Mini Selection")]
    [SerializeField] private GameObject miniSelection;
    /// <summary>
    /// Not the same as the renderMini array below: this is the Image that shows the preview.
    /// renderMini holds the sprites, and MiniOnMousePointer reads indices 0 and 1, so the array
    /// needs at least two entries.
    /// </summary>
    [SerializeField] private Image RenderMini;
    [SerializeField] private Sprite[] renderMini;
    
    [Header("Render Images for all players")]
    [SerializeField] private Image imgP1;
    [SerializeField] private Image imgP2;
    [SerializeField] private Image imgP3;
    [SerializeField] private Image imgP4;

    [Header("Render Input Images for all players")]
    [SerializeField] private Image controls1;
    [SerializeField] private Image controls2;
    [SerializeField] private Image controls3;
    [SerializeField] private Image controls4;

    [Header("Fading Screen")]
    [SerializeField] private Image transitionPanel;

    [Header("Extras")]
    [SerializeField] private Button exitGame;

    /// <summary>
    /// The join-prompt images controls1 to controls4, in slot order. Filled in Start.
    /// </summary>
    private Image[] inputsArray;
    /// <summary>
    /// The per-player portrait images imgP1 to imgP4. Their colour doubles as state: white means
    /// unclaimed and black means the player has confirmed a character.
    /// </summary>
    private Image[] allImagesPlayers;

    /// <summary>
    /// Grows only in the lobby while slot 1 is empty. When it reaches 60 seconds, transitionMenu
    /// fades in and loads level 0.
    /// </summary>
    private float timerStart;
    /// <summary>
    /// Seconds the matching slot has spent as the last joined slot, or waiting for its join prompt.
    /// At 60 seconds with no input the slot is dropped.
    /// </summary>
    private float timerP1;
    private float timerP2;
    private float timerP3;
    private float timerP4;

    /// <summary>
    /// Resting scale for each player object, taken in Start. The PnActivated methods restore it
    /// when the stick is idle.
    /// </summary>
    private Vector3 sizeP1;
    private Vector3 sizeP2;
    private Vector3 sizeP3;
    private Vector3 sizeP4;

    /// <summary>
    /// Enlarged scale used while a player's axes are non-zero: resting scale plus 0.5 on every
    /// axis.
    /// </summary>
    private Vector3 sizeMaxP1;
    private Vector3 sizeMaxP2;
    private Vector3 sizeMaxP3;
    private Vector3 sizeMaxP4;

    private bool pastGameMode;
    private bool confirmCharacter;
    private bool startGame;

    /// <summary>
    /// Selects the randomizer branch in RandomizePlayers: 0 is boss fight, 1 is duos duel.
    /// </summary>
    private int index;
    /// <summary>
    /// Number of confirmations counted by AddCount. When it equals countPlayers, the flow moves on
    /// to mini-game selection.
    /// </summary>
    private int charactersSelected;
    /// <summary>
    /// Number of joined slots. Each join caps it at the slot number, so a held stick that
    /// re-triggers a join every frame does not over-count.
    /// </summary>
    private int countPlayers;
    private int menuIndex;

    private string miniChoose = "";
    private string characterName = "";
    #endregion

    #region Main Functions
    private void Start()
    {
        //FIND AUDIO IN HIERARCHY
        FindObjectOfType<AudioManager>().Play("Theme Song");

        // Unlocks the cursor so the menu buttons can be clicked with the mouse.
        Cursor.lockState = CursorLockMode.None;

        // For example, a base scale of (1,1,1) gives a max of (1.5,1.5,1.5).
        sizeMaxP1 = p1.transform.localScale + Vector3.one * 0.5f;
        sizeP1 = p1.transform.localScale;
        sizeMaxP2 = p2.transform.localScale + Vector3.one * 0.5f;
        sizeP2 = p2.transform.localScale;
        sizeMaxP3 = p3.transform.localScale + Vector3.one * 0.5f;
        sizeP3 = p3.transform.localScale;
        sizeMaxP4 = p4.transform.localScale + Vector3.one * 0.5f;
        sizeP4 = p4.transform.localScale;

        timerP1 = 0;
        timerP2 = 0;
        timerP3 = 0;
        timerP4 = 0;

        inputsArray = new Image[4];
        inputsArray[0] = controls1;
        inputsArray[1] = controls2;
        inputsArray[2] = controls3;
        inputsArray[3] = controls4;

        allImagesPlayers = new Image[4];
        allImagesPlayers[0] = imgP1;
        allImagesPlayers[1] = imgP2;
        allImagesPlayers[2] = imgP3;
        allImagesPlayers[3] = imgP4;

        // "..." is the idle marker. AddCount ignores confirmations while the text holds it.
        projectedResultCharacter.text = "...";
        projectedResultCharacter.color = Color.white;

        exitGame.onClick.AddListener(ExitGame);
    }

    void ExitGame()
    {
        // Application.Quit has no effect when running inside the Unity editor.
        Application.Quit();
    }

    private void transitionMenu()
    {
        // Color is a struct, so the copy is edited and then assigned back to apply the new alpha.
        Color temp = transitionPanel.color;

        // While the lobby is not idle-timed-out and no game start is pending, the panel fades out
        // at half speed, taking two seconds from alpha 1 to 0.
        if (timerStart < 60 && !startGame)
        {
            if (temp.a > 0)
            {
                temp.a -= Time.deltaTime / 2f;
                transitionPanel.color = temp;
            }
            else
            {
                if (transitionPanel.gameObject.activeSelf)
                {
                    transitionPanel.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Fades in at one alpha unit per second. Reactivating first keeps the panel visible
            // while it darkens.
            if (temp.a < 1)
            {
                transitionPanel.gameObject.SetActive(true);
                temp.a += Time.deltaTime;
                transitionPanel.color = temp;
            }
            else
            {
                // Deactivating the panel before the load means later frames, still at alpha 1,
                // find it inactive, so each load call fires only once.
                if (transitionPanel.gameObject.activeSelf && !startGame)
                {
                    transitionPanel.gameObject.SetActive(false);

                    // Idle timeout path: timerStart reached 60 without a pending start.
                    FindObjectOfType<LevelLoader>().LoadLevel(0);
                }
                else if (transitionPanel.gameObject.activeSelf && startGame)
                {
                    transitionPanel.gameObject.SetActive(false);
                    // Game start path: loads the scene for the mini-game stored by MiniSelected.
                    CheckPlayers(miniChoose);

                }
            }

        }
    }

    /// <summary>
    /// Checks slots from 4 down to 1, so the highest joined slot decides the scene. For example,
    /// with P1 to P3 joined and "Showdown", p4 is inactive and p3 is active, so level 9 loads. Any
    /// other text, or no active slot, loads nothing.
    /// </summary>
    private void CheckPlayers(string text)
    {
        LevelLoader loader = FindObjectOfType<LevelLoader>();

        switch (text)
        {
            case "Puzzle":
                if (p4.activeSelf)
                {
                    //Load 4p Versus
                    loader.LoadLevel(5);
                }
                else if (p3.activeSelf)
                {
                    //Load 3p Versus
                    loader.LoadLevel(4);
                }
                else if (p2.activeSelf)
                {
                    //Load 2p Versus
                    loader.LoadLevel(3);
                }
                else if (p1.activeSelf)
                {
                    //Load Solitaire
                    loader.LoadLevel(2);
                }
                break;
            case "Showdown":
                if (p4.activeSelf)
                {
                    //Load 4p Showdown
                    loader.LoadLevel(10);
                }
                else if (p3.activeSelf)
                {
                    //Load 3p Showdown
                    loader.LoadLevel(9);
                }
                else if (p2.activeSelf)
                {
                    //Load 2p Showdown
                    loader.LoadLevel(8);
                }
                else if (p1.activeSelf)
                {
                    //Load 1p Showdown
                    loader.LoadLevel(7);
                }
                break;
        }
    }

    void Update()
    {
        // Runs before the menu logic every frame, so a startGame set by a button this frame starts
        // fading at once.
        transitionMenu();

        #region BooleansGeneration
        // Below 2 is the lobby and game-mode phase. Each of those frames clears character
        // confirmations, so going back to them throws away earlier picks.
        if (menuIndex < 2)
        {
            charactersSelected = 0;
            
            pastGameMode = false;

            foreach (Image img in allImagesPlayers)
            {
                if (img.color != Color.white)
                {
                    img.color = Color.white;
                }
            }
        }
        else
        {
            pastGameMode = true;
        }
        #endregion

        if (pastGameMode)
        {
            #region Multiplayer
            // The timers are reset every frame, so idle and kick timeouts never run outside the
            // lobby.
            timerP1 = 0;
            timerP2 = 0;
            timerP3 = 0;
            timerP4 = 0;
            timerStart = 0;

            // Hides the join prompts during selection and restores full alpha, so they come back
            // fully opaque if the lobby is shown again.
            foreach (Image img in inputsArray)
            {
                Color temp = img.color;
                temp.a = 1;
                img.color = temp;
                img.gameObject.SetActive(false);
            }

            //CHARACTER SELECTION

            if (characterSelection.activeSelf)
            {
                //P1 SELECTION
                if (P1Activated())
                {
                    // Only a player whose portrait is still white, meaning not yet confirmed, can
                    // claim the current character. The else-if chain gives lower slots priority
                    // when several sticks move in the same frame.
                    if (imgP1.color == Color.white)
                    {
                        projectedResultCharacter.text = "Este personaje es para P1";
                        projectedResultCharacter.color = Color.blue;
                    }
                }
                //P2 SELECTION
                else if (P2Activated() && p2.activeSelf)
                {
                    if (imgP2.color == Color.white)
                    {
                        // P2Activated runs before the activeSelf check, so p2's scale follows its
                        // stick even while the slot is empty.
                        projectedResultCharacter.text = "Este personaje es para P2";
                        projectedResultCharacter.color = Color.red;
                    }
                }
                //P3 SELECTION
                else if (P3Activated() && p3.activeSelf)
                {
                    if (imgP3.color == Color.white)
                    {
                        projectedResultCharacter.text = "Este personaje es para P3";
                        projectedResultCharacter.color = Color.green;
                    }
                }
                //P4 SELECTION
                else if (P4Activated() && p4.activeSelf)
                {
                    if (imgP4.color == Color.white)
                    {
                        projectedResultCharacter.text = "Este personaje es para P4";
                        projectedResultCharacter.color = Color.yellow;
                    }
                }
            }

            if (confirmCharacter)
            {
                // The colour of the preview text records which player claimed the character: blue
                // P1, red P2, green P3, yellow P4.
                if (projectedResultCharacter.color == Color.blue)
                {
                    imgP1.color = Color.black;
                    // characterName is whatever AssignCharacterToPlayer stored last.
                    PlayerPrefs.SetString("Character P1", characterName);
                }
                else if (projectedResultCharacter.color == Color.red)
                {
                    imgP2.color = Color.black;
                    PlayerPrefs.SetString("Character P2", characterName);
                }
                else if (projectedResultCharacter.color == Color.green)
                {
                    imgP3.color = Color.black;
                    PlayerPrefs.SetString("Character P3", characterName);
                }
                else if (projectedResultCharacter.color == Color.yellow)
                {
                    imgP4.color = Color.black;
                    PlayerPrefs.SetString("Character P4", characterName);
                }

                // Resets to the idle marker so the next AddCount needs a fresh claim.
                projectedResultCharacter.text = "...";
                projectedResultCharacter.color = Color.white;
                confirmCharacter = false;
            }
            
            //MAX PLAYERS CONDITION
            if (countPlayers == charactersSelected)
            {
                // Moves menuIndex forward once. Clearing charactersSelected stops the same match
                // from firing again on the next frame.
                AddOrSubstractMenuIndex(1);
                charactersSelected = 0;

                miniSelection.SetActive(true);
                characterSelection.SetActive(false);
            }
        #endregion
        }
        else
        {
            #region Players Settings

            //REENTER TO LOBBY SEQUENCE
            if (timerP1 >= 60 && !P1Activated())
            {
                // Kick path for slot 1. Because of the else-if chain, a stick moved in this frame
                // takes the join branch instead and resets the timer.
                countPlayers--;
                timerP1 = 0;
                
                // The P2 join prompt only shows while p1 is active, so it is hidden along with it.
                controls2.gameObject.SetActive(false);

                p1.SetActive(false);
                // Restarts the idle countdown that leads to level 0.
                timerStart = 0;
            }

            //PLAYER1 - PLAYER1 - PLAYER1

            //PLAYER 1 INPUTS
            else if (P1Activated())
            {
                imgP1.color = Color.white;
                controls1.color= Color.white;

                controls1.gameObject.SetActive(false);
                // Rejoining after a kick passes through here, setting the portrait back to white
                // and the count back to at least 1.
                p1.SetActive(true);
                timerP1 = 0;

                if (countPlayers < 1)
                {
                    countPlayers++;
                }
            }
            else if (timerP1 >= 10 && p1.activeSelf)
            {
                //TIME FOR LIGHT UP FROM LOBBY TO PLAYER 1 INDICATOR
                timerP1 += Time.deltaTime;

                // Blinks the portrait toward red and back in one-second phases. For example,
                // timerP1 = 12.3 truncates to 12, which is even, so green and blue drop. From 13.0
                // the phase is odd and they rise again.
                if ((int)timerP1 % 2 == 0)
                {
                    imgP1.color = new Color(1, imgP1.color.g - Time.deltaTime, imgP1.color.b - Time.deltaTime);
                }
                else
                {
                    imgP1.color = new Color(1, imgP1.color.g + Time.deltaTime, imgP1.color.b + Time.deltaTime);
                }
            }
            else if (!p1.activeSelf) 
            {
                // Counts only while slot 1 is empty. It also sets the blink phase of controls1,
                // whose alpha falls in even seconds and rises in odd ones.
                timerStart += Time.deltaTime;

                controls1.gameObject.SetActive(true);

                //BLINKING IMAGE
                if ((int)timerStart % 2 == 0)
                    controls1.color = new Color(1, 1, 1, controls1.color.a - Time.deltaTime);
                else
                    controls1.color = new Color(1, 1, 1, controls1.color.a + Time.deltaTime);
            }
            else if (!p2.activeSelf) //TIME FOR SHOWING NEW PLAYER INDICATOR
            {
                // Reached only when p1 is joined and p2 is not. Once the timer passes 10, the
                // branch above keeps it running and blinks the portrait until the 60-second kick.
                timerP1 += Time.deltaTime;
            }
            else
            {
                // Once P2 has joined, P1 is no longer the last slot and its timer stays at zero.
                timerP1 = 0;
            }

            //PLAYER2 - PLAYER2 - PLAYER2

            //PLAYER 2 INPUTS
            if (timerP2 >= 60 && !P2Activated() && p2.activeSelf)
            {
                countPlayers--;
                // Dropping P2 also clears the P3 prompt timer and hides controls3, since that
                // prompt depends on p2 being active.
                timerP3 = 0;

                controls3.gameObject.SetActive(false);
                p2.SetActive(false);
                timerP2 = 0;
            }
            else if (P2Activated() && p1.activeSelf)
            {
                imgP2.color = Color.white;
                controls2.color = Color.white;

                controls2.gameObject.SetActive(false);
                // Needs p1 active, so players have to join in slot order.
                p2.SetActive(true);
                timerP2 = 0;

                // P1 is no longer the last slot, so its warning tint and timer are cleared.
                imgP1.color = Color.white;
                timerP1 = 0;

                if (countPlayers < 2)
                {
                    countPlayers++;
                }
            }
            else if (timerP2 >= 50 && p2.activeSelf)
            {
                //TIME FOR LIGHT UP FROM LOBBY TO PLAYER 1 INDICATOR AND PLAYER LOBBY TO PLAYER 2 INDICATOR
                timerP2 += Time.deltaTime;

                // Slots 2 to 4 start blinking at 50 seconds rather than 10, giving ten seconds of
                // warning before the kick.
                if((int)timerP2 % 2 == 0)
                {
                    imgP2.color = new Color(1, imgP2.color.g - Time.deltaTime, imgP2.color.b - Time.deltaTime);
                }
                else
                {
                    imgP2.color = new Color(1, imgP2.color.g + Time.deltaTime, imgP2.color.b + Time.deltaTime);
                }
            }
            else if (!p2.activeSelf && p1.activeSelf)
            {
                // While p2 is empty, timerP2 drives the prompt blink. It can pass 60 here without
                // a kick, because the kick branch also needs p2 active, and joining resets it.
                controls2.gameObject.SetActive(true);

                //TIME FOR SHOWING NEW PLAYER INDICATOR
                timerP2 += Time.deltaTime;

                //BLINKING IMAGE
                if ((int)timerP2 % 2 == 0)
                    controls2.color = new Color(1, 1, 1, controls2.color.a - Time.deltaTime);
                else
                    controls2.color = new Color(1, 1, 1, controls2.color.a + Time.deltaTime);
            }
            else if(!p3.activeSelf && p2.activeSelf)
            {
                // P2 is the last joined slot, so its idle timer runs.
                timerP2 += Time.deltaTime;
            }
            else
            {
                // Reached when p1 is empty or P3 has joined, so P2 cannot time out.
                timerP2 = 0;
            }

            //PLAYER3 - PLAYER3 - PLAYER3

            //PLAYER 3 INPUTS
            if (timerP3 >= 60 && !P3Activated() && p3.activeSelf)
            {
                countPlayers--;
                // Dropping P3 also clears the P4 prompt timer and hides controls4.
                timerP4 = 0;

                controls4.gameObject.SetActive(false);
                p3.SetActive(false);
                timerP3 = 0;
            }
            else if (P3Activated() && p2.activeSelf)
            {
                imgP3.color = Color.white;
                controls3.color = Color.white;

                controls3.gameObject.SetActive(false);
                p3.SetActive(true);
                timerP3 = 0;

                // P2 is no longer the last slot, so its warning tint and timer are cleared.
                imgP2.color = Color.white;
                timerP2 = 0;

                if (countPlayers < 3)
                {
                    countPlayers++;
                }
            }
            else if (timerP3 >= 50 && p3.activeSelf)
            {
                //TIME FOR LIGHT UP FROM LOBBY TO PLAYER 1 INDICATOR AND PLAYER LOBBY TO PLAYER 3 INDICATOR
                timerP3 += Time.deltaTime;

                if ((int)timerP3 % 2 == 0)
                {
                    imgP3.color = new Color(1, imgP3.color.g - Time.deltaTime, imgP3.color.b - Time.deltaTime);
                }
                else
                {
                    imgP3.color = new Color(1, imgP3.color.g + Time.deltaTime, imgP3.color.b + Time.deltaTime);
                }
            }
            else if (!p3.activeSelf && p2.activeSelf)
            {
                controls3.gameObject.SetActive(true);

                //TIME FOR SHOWING NEW PLAYER INDICATOR
                timerP3 += Time.deltaTime;

                //BLINKING IMAGE
                if ((int)timerP3 % 2 == 0)
                    controls3.color = new Color(1, 1, 1, controls3.color.a - Time.deltaTime);
                else
                    controls3.color = new Color(1, 1, 1, controls3.color.a + Time.deltaTime);
            }
            else if (!p4.activeSelf && p3.activeSelf)
            {
                // P3 is the last joined slot, so its idle timer runs.
                timerP3 += Time.deltaTime;
            }
            else
            {
                timerP3 = 0;
            }

            //PLAYER4 - PLAYER4 - PLAYER4

            //PLAYER 4 INPUTS
            if (timerP4 >= 60 && !P4Activated() && p4.activeSelf)
            {
                // Slot 4 has no later join prompt to hide.
                countPlayers--;

                p4.SetActive(false);
                timerP4 = 0;
            }
            else if (P4Activated() && p3.activeSelf)
            {
                imgP4.color = Color.white;
                controls4.color = Color.white;

                controls4.gameObject.SetActive(false);
                p4.SetActive(true);
                timerP4 = 0;

                // P3 is no longer the last slot, so its warning tint and timer are cleared.
                imgP3.color = Color.white;
                timerP3 = 0;

                if (countPlayers < 4)
                {
                    countPlayers++;
                }
            }
            else if (timerP4 >= 50 && p4.activeSelf)
            {
                //TIME FOR LIGHT UP FROM LOBBY TO PLAYER 1 INDICATOR AND PLAYER LOBBY TO PLAYER 4 INDICATOR
                timerP4 += Time.deltaTime;

                if ((int)timerP4 % 2 == 0)
                {
                    imgP4.color = new Color(1, imgP4.color.g - Time.deltaTime, imgP4.color.b - Time.deltaTime);
                }
                else
                {
                    imgP4.color = new Color(1, imgP4.color.g + Time.deltaTime, imgP4.color.b + Time.deltaTime);
                }
            }
            else if (!p4.activeSelf && p3.activeSelf)
            {
                controls4.gameObject.SetActive(true);

                //TIME FOR SHOWING NEW PLAYER INDICATOR
                timerP4 += Time.deltaTime;

                //BLINKING IMAGE
                if ((int)timerP4 % 2 == 0)
                    controls4.color = new Color(1, 1, 1, controls4.color.a - Time.deltaTime);
                else
                    controls4.color = new Color(1, 1, 1, controls4.color.a + Time.deltaTime);
            }
            else if (p4.activeSelf)
            {
                // With no slot after it, P4's idle timer runs whenever it is joined.
                timerP4 += Time.deltaTime;
            }
            #endregion

            // Button availability is refreshed only in the lobby phase, after this frame's joins
            // and kicks.
            ChoosingGameMode();
        }
    }
    #endregion

    #region Lobby Controller
    void ChoosingGameMode()
    {
        // Does nothing unless the game-mode screen is showing.
        if (gameMode.activeSelf)
        {
            //IF RANDOMIZER IS USED, TIMERS MUST RESET
            if(randomizer.activeSelf)
            {
                timerP1 = 0;
                timerP2 = 0;
                timerP3 = 0;
                timerP4 = 0;
            }

            //SOLITAIRE MODE PERMISSION  - ONE PLAYER WITHOUT ANY OTHER PLAYER
            if (p1.activeSelf && (!p2.activeSelf && !p3.activeSelf && !p4.activeSelf))
            {
                // Disabling the Button component stops it from reacting to clicks. The gray tint
                // is only the visual cue.
                solitaire.enabled = true;
                solitaire.image.color = Color.white;
            }
            else
            {
                solitaire.enabled = false;
                solitaire.image.color = Color.gray;
            }

            //FFA MODE - MIN 2 MAX 4
            if (p2.activeSelf == true)
            {
                // Slots join in order, so an active p2 means at least two players.
                freeForAll.enabled = true;
                freeForAll.image.color = Color.white;
            }
            else
            {
                freeForAll.enabled = false;
                freeForAll.image.color = Color.gray;
            }
            
            //BOSS FIGHT - MIN 3 MAX 4
            if (p3.activeSelf == true)
            {
                bossFight.enabled = true;
                bossFight.image.color = Color.white;
            }
            else
            {
                bossFight.enabled = false;
                bossFight.image.color = Color.gray;
            }

            //DUOS DUEL - EXACTLY 4
            if (p4.activeSelf == true)
            {
                duosDuel.enabled = true;
                duosDuel.image.color = Color.white;
            }
            else
            {
                duosDuel.enabled = false;
                duosDuel.image.color = Color.gray;
            }
        }
    }

    //Character Selection Buttons

    bool P1Activated()
    {
        // A non-zero value on either axis counts as input. The scale is set on every call, so the
        // player object grows while the stick is held and shrinks back when it is released.
        float x = Input.GetAxis("HorizontalP1");
        float y = Input.GetAxis("VerticalP1");

        if(x != 0 || y != 0)
        {
            p1.transform.localScale = sizeMaxP1;
            return true;
        }
        else
        {
            p1.transform.localScale = sizeP1;
            return false;
        }
    }

    bool P2Activated()
    {
        // Called every lobby frame even when p2 is inactive, so its scale still tracks the stick.
        float x = Input.GetAxis("HorizontalP2");
        float y = Input.GetAxis("VerticalP2");

        if (x != 0 || y != 0)
        {
            p2.transform.localScale = sizeMaxP2;
            return true;
        }
        else
        {
            p2.transform.localScale = sizeP2;
            return false;
        }
    }

    bool P3Activated()
    {
        float x = Input.GetAxis("HorizontalP3");
        float y = Input.GetAxis("VerticalP3");

        if (x != 0 || y != 0)
        {
            p3.transform.localScale = sizeMaxP3;
            return true;
        }
        else
        {
            p3.transform.localScale = sizeP3;
            return false;
        }
    }

    bool P4Activated()
    {
        float x = Input.GetAxis("HorizontalP4");
        float y = Input.GetAxis("VerticalP4");

        if (x != 0 || y != 0)
        {
            p4.transform.localScale = sizeMaxP4;
            return true;
        }
        else
        {
            p4.transform.localScale = sizeP4;
            return false;
        }
    }

    //CHANGE SCREEN FOR GAME MODE

    public void FreeForAllSelection(bool selected)
    {
        if(selected)
        {
            // Each of these four methods shows its mode's preview when selected is true and the
            // neutral sprite otherwise.
            displayScreen.sprite = renderFreeForAll;
        }
        else
        {
            displayScreen.sprite = neutralRender;
        }
    }

    public void DuosDuelSelection(bool selected)
    {
        if (selected)
        {
            displayScreen.sprite = renderDuosDuel;
        }
        else
        {
            displayScreen.sprite = neutralRender;
        }
    }

    public void BossFightSelection(bool selected)
    {
        if (selected)
        {
            displayScreen.sprite = renderBossFight;
        }
        else
        {
            displayScreen.sprite = neutralRender;
        }
    }

    public void SolitaireSelection(bool selected)
    {
        if (selected)
        {
            displayScreen.sprite = renderSolitaire;
        }
        else
        {
            displayScreen.sprite = neutralRender;
        }
    }

    //MINI GAME RENDER
    public void MiniOnMousePointer(string selection)
    {
        // Strings other than "Puzzle" and "Showdown" fall back to the neutral sprite.
        switch (selection)
        {
            case "Puzzle":
                RenderMini.sprite = renderMini[0];
                break;
            case "Showdown":
                RenderMini.sprite = renderMini[1];
                break;
            default:
                RenderMini.sprite = neutralRender;
                break;
        }
    }

    //DESCRIPTION INGAME
    public void AssignCharacterToPlayer(string name)
    {
        // Updates the prompt and stores the name. The confirm block in Update writes it to
        // PlayerPrefs for whichever player claimed it.
        description.text = $"Quien quiera a \"{name}\" presione cualquier botón de su control.";

        characterName = name;
    }
    #endregion

    #region Text Render ModeGame
    public void SelectingBossFight(bool selected)
    {
        // Sets the branch and generates the result straight away, which also shows the randomizer
        // and so freezes the lobby timers.
        index = 0;
        RandomizePlayers();
    }

    public void SelectingDuosDuel(bool selected)
    {
        index = 1;
        RandomizePlayers();
    }
    #endregion

    #region Min 2 Players Bool
    public void AddCount() 
    {
        // Counts a confirmation only when some player currently holds a claim. The flag is applied
        // on the next Update, which also resets the text.
        if (projectedResultCharacter.text != "...")
        {
            charactersSelected++;

            confirmCharacter = true;
        }
    }
    #endregion

    public void SetGameMode(string name)
    {
        // Stored only in PlayerPrefs; nothing in this class reads it back.
        PlayerPrefs.SetString("Game Mode", name);
    }

    public void AddOrSubstractMenuIndex(int indicator)
    {
        // Takes negative values to go back. Dropping below 2 resumes the lobby and clears
        // character picks.
        menuIndex = menuIndex + indicator;
    }

    public void MiniSelected(string text)
    {
        // Held until the start fade finishes. CheckPlayers then matches it against "Puzzle" and
        // "Showdown".
        miniChoose = text;
    }

    public void StartGame()
    {
        // Switches transitionMenu to fade in and then load through CheckPlayers instead of level
        // 0.
        startGame = true;
    }

    #region Duos Duel / Boss Fight Randomizer
    public void RandomizePlayers()
    {
        float randomized = 0;

        randomizer.SetActive(true);

        switch (index)
        {
            case 0:
                if (p4.activeSelf)
                {
                    // Random.Range with floats is truncated to an int to choose the case. For
                    // example, 2.7 becomes 2, which gives P3. The default case covers P4.
                    randomized = Random.Range(0f, 4f);
                }
                else
                {
                    randomized = Random.Range(0f, 3f);
                }
                switch ((int)randomized)
                {
                    case 0:
                        projectedResult.text = "Tienen que derrotar a P1";
                        projectedResult.color = Color.blue;
                        break;
                    case 1:
                        projectedResult.text = "Tienen que derrotar a P2";
                        projectedResult.color = Color.red;
                        break;
                    case 2:
                        projectedResult.text = "Tienen que derrotar a P3";
                        projectedResult.color = Color.green;
                        break;
                    default:
                        projectedResult.text = "Tienen que derrotar a P4";
                        projectedResult.color = Color.yellow;
                        break;
                }
                break;
            case 1:
                // Every pairing uses the same colour. P1 is always in team 1, paired with one of
                // the other three.
                projectedResult.color = Color.cyan;
                randomized = Random.Range(0f, 3f);
                switch ((int)randomized)
                {
                    case 0:
                        projectedResult.text = "Equipo 1: P1 y P2 | Equipo 2: P3 y P4";
                        break;
                    case 1:
                        projectedResult.text = "Equipo 1: P1 y P3 | Equipo 2: P2 y P4";
                        break;
                    default:
                        projectedResult.text = "Equipo 1: P1 y P4 | Equipo 2: P2 y P3";
                        break;
                }
                break;
        }

        // Saves whichever text was produced, so the next scene can read the same outcome.
        PlayerPrefs.SetString("Outcome Generated", projectedResult.text);
    }
    #endregion
}
