/*
 * Drives one player's rigidbody from two configurable input axes during a puzzle or showdown
 * minigame. Start caches the scene manager and the controller on this object for whichever mode is
 * flagged, and puzzle wins if both flags are set. Update moves the player only while those
 * components say the round is running and this player may act.
 */
using UnityEngine;

public class CharacterMovement : MonoBehaviour
{
    [Header("Character Controller")]
    [SerializeField] private float speed = 9;
    [Header("Input For Any Player (From GetAxis)")]
    [SerializeField] private string AxisHorizontal;
    [SerializeField] private string AxisVertical;
    [Header("Which Mini has been chosen? (Script Only)")]
    [SerializeField] private bool puzzle;
    [SerializeField] private Puzzle[] puzzles;
    private GameManagerPuzzle managerPuzzle;
    private PuzzleController playerPuzzle;
    [SerializeField] public bool showdown;
    private GameManagerShowdown managerShowdown;
    private ShowdownController playerShowdown;

    private Vector3 velocityY;
    private float x, z;

    void Start()
    {
        if (puzzle)
        {
            managerPuzzle = FindObjectOfType<GameManagerPuzzle>();
            playerPuzzle = gameObject.GetComponent<PuzzleController>();
        }
        else if (showdown)
        {
            managerShowdown = FindObjectOfType<GameManagerShowdown>();
            playerShowdown = gameObject.GetComponent<ShowdownController>();
        }
    }

    void Update()
    {
        if (puzzle)
        {
            // Puzzle input is allowed only after start and before done or pause, outside the solve
            // stage, and until the player's count reaches the number of puzzles.
            if (!playerPuzzle.solveStage && playerPuzzle.count != puzzles.Length && !managerPuzzle.done && !managerPuzzle.paused && managerPuzzle.start)
                CharacterControllerForPlayer();
        }
        else if (showdown)
        {
            if (playerShowdown.count > 0 && !managerShowdown.done && !managerShowdown.paused && managerShowdown.start && !playerShowdown.inmune)
                CharacterControllerForPlayer();
        }
    }

    /// <summary>
    /// Makes the body non-kinematic, turns it about Y at 120 degrees per second scaled by the
    /// horizontal axis, and sets velocity along forward by the vertical axis. For example, x = 0.5
    /// over a 0.02 s frame turns 1.2 degrees, and z = 1 gives 9 units per second at the default
    /// speed.
    /// </summary>
    private void CharacterControllerForPlayer()
    {
        GetComponent<Rigidbody>().isKinematic = false;

        x = Input.GetAxis(AxisHorizontal);
        z = Input.GetAxis(AxisVertical);

        transform.Rotate(Vector3.up * x * 120 * Time.deltaTime);

        Vector3 moveVertical = transform.forward * z;
        GetComponent<Rigidbody>().velocity = moveVertical * speed;
    }
}
