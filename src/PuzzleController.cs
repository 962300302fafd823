using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Per-player controller: the player pushes pieces into the goal, then holds the stick toward the
/// right slot to place each numbered tile. count grows by one per tile, up to puzzles.Length.
/// </summary>
public class PuzzleController : MonoBehaviour
{
    [Header("Mid-Game Objects")]
    [SerializeField] Image slot1;
    [SerializeField] Image slot2;
    [SerializeField] Image slot3;
    [SerializeField] Image slot4;
    [SerializeField] GameObject solveIt;
    [SerializeField] GameObject[] allPuzzles;
    [SerializeField] Text txtNumber1;
    [SerializeField] Text txtNumber2;
    [SerializeField] Text txtNumber3;
    [SerializeField] Text txtNumber4;
    [SerializeField] Text actualCount;

    [Header("Input For Any Player (From GetAxis)")]
    [SerializeField] string AxisHorizontal; //axis for the horizontal
    [SerializeField] string AxisVertical; //axis for the vertical

    [Header("Player Stats")]
    [SerializeField] string playerName; //name of the player
    [HideInInspector] public bool solveStage; //when true says it when solving the stage
    [HideInInspector] public int count; //counts ammount of puzzle pieces correctly id
    float random = -1f;

    private GameManagerPuzzle manager;
    private Puzzle[] puzzles;
    private bool num1, num2, num3, num4; //flags to change colors
    private bool pos1, pos2, pos3, pos4; //flag to see which position is it
    private float timer; //change color of image when its correct
    private float x, z; //axis input
    private Text aux; //aux to edit texts

    private void Start() {
        puzzles = new Puzzle[allPuzzles.Length]; //initializes array of puzzle icon

        int i = 0;
        foreach (GameObject icons in allPuzzles) { //gets script of each object of array
            puzzles[i] = icons.GetComponent<Puzzle>();
            i++;
        }

        //flags and var values set to 0
        num1 = false;
        num2 = false;
        num3 = false;
        num4 = false;

        pos1 = false;
        pos2 = false;
        pos3 = false;
        pos4 = false;

        timer = 0f;
        count = 0;
        solveStage = false;

        manager = FindObjectOfType<GameManagerPuzzle>(); //gets manager script
        actualCount.text = "Piezas colocadas: " + count + "/" + puzzles.Length; //sets text of pieces placed
        random = -1f;
    }


    private void Update() {

        // Runs only when the "Sudden Death Puzzle" pref is empty or manager.one is set; otherwise
        // this player does nothing this frame.
        if(PlayerPrefs.GetString("Sudden Death Puzzle") == "" || manager.one) { //if not heading to all players jump out

            // Until a piece reaches the goal (solveStage) the prompt stays hidden. Once count
            // equals puzzles.Length this is skipped so the win branch below can run.
            if (!solveStage && count != puzzles.Length && !manager.done && !manager.paused && manager.start) { //hides the prompt until a piece reaches the goal
                solveIt.SetActive(false);
                return;
            }

            if(!manager.done && !manager.paused && manager.start) { //if the game is running continue playing
                // The player is frozen while solving, so stick input only moves the tile and not
                // the body.
                GetComponent<Rigidbody>().isKinematic = true;

                if (count != puzzles.Length) { //while it isnt all the pieces places' count

                    solveIt.SetActive(true); //lets the player knowes he needs to place pieces

                    //set the current piece UI to edit
                    switch (count) {
                        case 0:
                            // With a single piece the target tile is picked once at random; random
                            // stays at -1 only until then, so the choice holds across frames.
                            // Random.Range(0f, 4f) gives a float below 4, so (int)random is 0 to
                            // 3.
                            if (puzzles.Length == 1 && random == -1f) { //if its in heading to all heading toghether medium pieces are done at random
                                random = Random.Range(0f, 4f);
                                switch ((int)random) {
                                    case 0: aux = txtNumber1; break;
                                    case 1: aux = txtNumber2; break;
                                    case 2: aux = txtNumber3; break;
                                    case 3: aux = txtNumber4; break;
                                    default: break;
                                }
                            }else if (puzzles.Length != 1) { //if its in a lesser ammount of pieces just follow the order
                                aux = txtNumber1; 
                            }
                            break;
                        case 1:
                            aux = txtNumber2;
                            break;
                        case 2:
                            aux = txtNumber3;
                            break;
                        case 3:
                            aux = txtNumber4;
                            break;
                    }
                    // aux must be set here; count above 3 matches no case and leaves aux at its
                    // previous tile.
                    aux.gameObject.SetActive(true); //set as active the PuzzleText in the scene

                    // A 0.1 dead zone ignores stick drift. Horizontal is checked before vertical,
                    // so a diagonal counts as left or right.
                    x = Input.GetAxis(AxisHorizontal); //get the position was pushed
                    z = Input.GetAxis(AxisVertical);
                    
                    //sets txt positions in the limit where its right
                    if(x >= 0.1f) {                                                         
                        // The stick direction maps to a slot and a pos flag: right gives slot4 and
                        // pos1, left gives slot2 and pos2, up gives slot1 and pos3, down gives
                        // slot3 and pos4. Each tile needs its own direction.
                        aux.transform.position = slot4.transform.position;
                        pos1 = true;
                        pos2 = false;
                        pos3 = false;
                        pos4 = false;
                    }else if(x <= -0.1f) {
                        aux.transform.position = slot2.transform.position;
                        pos2 = true;
                        pos1 = false;
                        pos3 = false;
                        pos4 = false;
                    }else if(z >= 0.1f) {                                                     
                        aux.transform.position = slot1.transform.position;
                        pos3 = true;
                        pos1 = false;
                        pos2 = false;
                        pos4 = false;
                    }else if(z <= -0.1f) {
                        aux.transform.position = slot3.transform.position;
                        pos4 = true;
                        pos1 = false;
                        pos2 = false;
                        pos3 = false;
                    }                                                                       

                    //if the player pushed the correct number and in the correct position the first time (when its the first)
                    //starts to take time and make glow green
                    if(puzzles.Length != 1 && !num1 && pos1 && count == 0 || puzzles.Length == 1 && !num1 && pos1 && (int)random == 0) {
                        timer += Time.deltaTime;
                        // Green rises by deltaTime each frame, so it reaches full brightness at
                        // about the same time as the one-second hold.
                        aux.color = new Color(0, aux.color.g + Time.deltaTime, 0, 1);

                        // (int)timer becomes 1 once at least one second is held, e.g. 1.02 s.
                        // Reaching 2 in a single frame would need a frame over a second long.
                        if ((int)timer == 1) { //when it takes 1 second starts again to set the next piece
                            aux.color = Color.green;

                            num1 = true;
                            solveStage = false;
                            count++;
                            // Resets the hold timer for the next tile.
                            timer = 0;
                            solveIt.SetActive(false);
                            // Re-ranks players after each placement.
                            manager.SortPlayers(); //to the progress leader
                        }

                    }else if(puzzles.Length != 1 && !num2 && pos2 && count == 1 || puzzles.Length == 1 && !num2 && pos2 && (int)random == 1) {
                        timer += Time.deltaTime;
                        aux.color = new Color(0, aux.color.g + Time.deltaTime, 0, 1);

                        if ((int)timer == 1) {
                            aux.color = Color.green;

                            num2 = true;
                            solveStage = false;
                            count++;
                            timer = 0;
                            solveIt.SetActive(false);
                            manager.SortPlayers();
                        }

                    }else if(puzzles.Length != 1 && !num3 && pos3 && count == 2 || puzzles.Length == 1 && !num3 && pos3 && (int)random == 2) {
                        timer += Time.deltaTime;
                        aux.color = new Color(0, aux.color.g + Time.deltaTime, 0, 1);

                        if ((int)timer == 1) {
                            aux.color = Color.green;

                            num3 = true;
                            solveStage = false;
                            count++;
                            timer = 0;
                            solveIt.SetActive(false);
                            manager.SortPlayers();
                        }

                    }else if(puzzles.Length != 1 && !num4 && pos4 && count == 3 || puzzles.Length == 1 && !num4 && pos4 && (int)random == 3) {
                        timer += Time.deltaTime;
                        aux.color = new Color(0, aux.color.g + Time.deltaTime, 0, 1);

                        if ((int)timer == 1) {
                            aux.color = Color.green;

                            num4 = true;
                            solveStage = false;
                            count++;
                            timer = 0;
                            solveIt.SetActive(false);
                            manager.SortPlayers();
                        }

                    }else {
                        // Letting go or pointing the wrong way resets the whole hold, so a
                        // placement needs one unbroken second.
                        timer = 0;
                        aux.color = Color.black; //sets color to black and restart timer when starts to take out of position the number
                    }                   
                    // The label is refreshed only while solving; after the last tile the winner
                    // branch returns before this line.
                    actualCount.text = "Piezas colocadas: " + count + "/" + puzzles.Length; //updates count who's putting it
                    return;

                }else {
                    //all pieces placed, set this player as the winner
                    manager.winner = gameObject; 
                    manager.nameWinner = playerName;
                    manager.done = true;
                    return;
                }

            }
            
            // Keeps the player frozen while the game has not started, is paused, or is over.
            if(!manager.start || manager.paused || manager.done) {
                GetComponent<Rigidbody>().isKinematic = true;
            }

        }

    }
    private void OnCollisionEnter(Collision collision) {
        if(collision.gameObject.CompareTag("Puzzle")) { //cause when you bump something it may push it         
            // Pushes the piece with the player's velocity, so bumping a piece moves it.
            collision.rigidbody.AddForce(GetComponent<Rigidbody>().velocity); //it pushes the piece in the same Player velocity
        }
    }
}
