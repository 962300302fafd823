/*
 * Drives one player's life cycle against the shared game manager. Physics runs only during live
 * play, and a hit leaves the player immune for three seconds with the warning shown. A player
 * whose lives reach zero is counted out once. The last player still alive declares itself winner,
 * except in "Solitaire" mode with a single player. HitCollision lets a shield push another
 * player's body.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowdownController : MonoBehaviour
{
    [Header("Mid-Game Objects")]
    [SerializeField]
    private GameObject hitWarning;

    [SerializeField]
    public Text actualCount;

    [Header("Player Stats")]
    [SerializeField]
    private string playerName;

    private GameManagerShowdown manager;

    [HideInInspector]
    public bool inmune;

    [HideInInspector]
    public int count;

    private float timer;

    void Start()
    {
        manager = FindObjectOfType<GameManagerShowdown>();
        timer = 0;
        inmune = false;
    }

    void Update()
    {
        // The warning is hidden at the start of every live frame and shown again below while
        // immunity lasts, so it stays visible for the three seconds.
        if (count > 0 && !manager.done && !manager.paused && manager.start)
        {
            if (hitWarning.activeSelf)
            {
                hitWarning.SetActive(false);
            }

            GetComponent<Rigidbody>().isKinematic = false;

            if (inmune)
            {
                timer += Time.deltaTime;
                hitWarning.SetActive(true);

                if (timer >= 3)
                {
                    hitWarning.SetActive(false);
                    timer = 0;
                    inmune = false;
                }
            }

            if (manager.remain == 1 && !manager.done && (PlayerPrefs.GetString("Game Mode") != "Solitaire" || manager.allPlayers.Length > 1))
            {
                manager.winner = gameObject;
                manager.nameWinner = playerName;
                manager.done = true;
            }
        }
        else if (count <= 0 && !manager.done && !manager.paused && manager.start)
        {
            // The active warning doubles as a once-only guard, so remain drops by one per player
            // death.
            if (!hitWarning.activeSelf)
            {
                hitWarning.SetActive(true);
                manager.remain--;
                GetComponentInChildren<Shield>().isDead = true;
            }
        }
        else if (!manager.start || manager.paused || manager.done)
        {
            GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    public void HitCollision(Rigidbody playerCollided)
    {
        // The force is the caller's velocity times 100, e.g. velocity (2,0,0) gives (200,0,0).
        playerCollided.AddForce(GetComponent<Rigidbody>().velocity * 100);
    }
}
