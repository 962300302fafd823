using UnityEngine;
/// <summary>
/// A pushable piece. On reaching the goal it hands solving over to its player's controller.
/// </summary>
public class Puzzle : MonoBehaviour
{
    [Header("Player Prefab")]
    [SerializeField] GameObject player; //get scripts

    private Vector3 initial; //initial pos if it goes out of this world it stays where it started
    private PuzzleController controller; //to call stuff inside the player

    void Start() {
        initial = transform.position;
        // Looks up the controller from the assigned player object instead of finding it at
        // runtime.
        controller = player.GetComponent<PuzzleController>(); //cause puzzle is considered an object that exists before any kind of player
    }

    // Update is called once per frame
    void Update()
    {
        // A piece that falls below y = -2 returns to its start position.
        if (transform.position.y < -2) {
            transform.position = initial;
        }
    }

    private void OnCollisionEnter(Collision collision) {
        // Only one piece can be solved at a time; a piece that arrives while another is being
        // solved stays in play.
        if(collision.gameObject.CompareTag("Finish") && !controller.solveStage) { //if the piece reaches the goal and no piece is being solved
            controller.solveStage = true;
            gameObject.SetActive(false);
        }
    }
}
