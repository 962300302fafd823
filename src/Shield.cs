/*
 * Handles a shield striking weak points. A hit on another player's weak point takes one life,
 * grants that player temporary immunity, re-sorts the manager's players and pushes the victim.
 * After a counted hit, or after touching another shield or an AI weak point, the shield goes black
 * and its collider switches off for two seconds of live play. Start caches the manager and maps
 * the first four entries of its allPlayers array to p1 to p4, which the weak point tags refer to.
 * Hits are ignored while paused or finished, while regenerating, or once the owner is dead.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
    [SerializeField]
    private bool isAI;

    private ShowdownController p1;
    private ShowdownController p2;
    private ShowdownController p3;
    private ShowdownController p4;
    private ShowdownController parentPlayer;
    private GameManagerShowdown manager;
    private Color actualColor;
    private float regenerateTime;
    private bool regeneration;

    private EnemyAI ai;

    [HideInInspector]
    public bool isDead;


    // Start is called before the first frame update
    void Start()
    {
        isDead = false;
        // The starting colour is kept so the black regeneration look can be undone.
        actualColor = GetComponent<MeshRenderer>().material.color;
        manager = FindObjectOfType<GameManagerShowdown>();

        // Objects tagged "Shield" get no owning player, leaving parentPlayer null; the owner check
        // in OnTriggerEnter then never matches, and the force falls back to a lookup.
        if (!gameObject.CompareTag("Shield"))
        {
            parentPlayer = GetComponentInParent<ShowdownController>();
        }

        // With fewer than four players, the remaining fields stay null.
        for (int i = 0; i < manager.allPlayers.Length; i++)
        {
            if (i == 0)
            {
                p1 = manager.allPlayers[i].GetComponent<ShowdownController>();
            }

            if (i == 1)
            {
                p2 = manager.allPlayers[i].GetComponent<ShowdownController>();
            }

            if (i == 2)
            {
                p3 = manager.allPlayers[i].GetComponent<ShowdownController>();
            }

            if (i == 3)
            {
                p4 = manager.allPlayers[i].GetComponent<ShowdownController>();
            }

        }
    }

    // Update is called once per frame
    void Update()
    {
        // Regeneration time only advances during live play, so pausing freezes both the countdown
        // and the black look.
        if (regeneration && !manager.done && !manager.paused && manager.start)
        {
            if (GetComponent<BoxCollider>().enabled)
            {
                GetComponent<BoxCollider>().enabled = false;
            }

            regenerateTime += Time.deltaTime;
            GetComponent<MeshRenderer>().material.color = Color.black;

            // After two seconds, e.g. about 120 frames at 60 fps, colour and collider are restored
            // and hits count again.
            if (regenerateTime >= 2)
            {
                regenerateTime = 0;
                GetComponent<MeshRenderer>().material.color = actualColor;

                if (!GetComponent<BoxCollider>().enabled)
                {
                    GetComponent<BoxCollider>().enabled = true;
                }

                regeneration = false;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!manager.paused && !manager.done && !regeneration && !isDead)
        {
            GameObject playerToForce = null;

            switch (other.gameObject.tag)
            {
                case "Weak Point P1":
                    // A hit counts only on another player's weak point, when that player is not
                    // immune and has lives left; e.g. count 3 becomes 2 and the label reads
                    // "Vidas: 2".
                    if (parentPlayer != p1 && !p1.inmune && p1.count > 0)
                    {
                        p1.count--;
                        p1.inmune = true;
                        p1.actualCount.text = "Vidas: " + p1.count.ToString();
                        playerToForce = p1.gameObject;

                        // The manager is asked to re-sort only after the count and label are
                        // updated.
                        manager.SortPlayers();

                        regeneration = true;
                    }

                    break;

                case "Weak Point P2":
                    if (parentPlayer != p2 && !p2.inmune && p2.count > 0)
                    {
                        p2.count--;
                        p2.inmune = true;
                        p2.actualCount.text = "Vidas: " + p2.count.ToString();
                        playerToForce = p2.gameObject;

                        manager.SortPlayers();

                        regeneration = true;
                    }

                    break;

                case "Weak Point P3":
                    if (parentPlayer != p3 && !p3.inmune && p3.count > 0)
                    {
                        p3.count--;
                        p3.inmune = true;
                        p3.actualCount.text = "Vidas: " + p3.count.ToString();
                        playerToForce = p3.gameObject;

                        manager.SortPlayers();

                        regeneration = true;
                    }

                    break;

                case "Weak Point P4":
                    if (parentPlayer != p4 && !p4.inmune && p4.count > 0)
                    {
                        p4.count--;
                        p4.inmune = true;
                        p4.actualCount.text = "Vidas: " + p4.count.ToString();
                        playerToForce = p4.gameObject;

                        manager.SortPlayers();

                        regeneration = true;
                    }

                    break;

                case "Weak Point AI":
                    // Hitting another body's AI weak point destroys it; regeneration starts even
                    // when no life is taken.
                    if (transform.parent != other.transform.parent)
                    {
                        Destroy(other.gameObject);
                    }

                    regeneration = true;

                    break;

                // Touching another shield starts regeneration without any life lost.
                case "Shield":
                    regeneration = true;
                    break;

                default:
                    break;
            }

            if (playerToForce != null)
            {
                // The force comes from this shield's owner; an AI shield has none and takes
                // whichever ShowdownController the lookup returns.
                (parentPlayer != null ? parentPlayer : FindObjectOfType<ShowdownController>()).HitCollision(playerToForce.GetComponent<Rigidbody>());
            }

        }
    }
}
