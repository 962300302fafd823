/*
 * Steers a NavMeshAgent enemy toward one of up to four players listed by GameManagerShowdown.
 * Start caches the controllers of the first four entries of allPlayers and picks a first target.
 * While the manager reports a started, unpaused, unfinished match, Update re-rolls the target
 * every 15 seconds and sets the agent's destination to that player's current position, as long as
 * remain is above zero. In any other state the agent is stopped.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyAI : MonoBehaviour
{
    private ShowdownController p1, p2, p3, p4;
    private NavMeshAgent agent;
    private GameManagerShowdown manager;
    /// <summary>
    /// The tag "p1" to "p4" selects allPlayers index 0 to 3 in Update. It stays "p1" if no roll
    /// ever succeeds.
    /// </summary>
    private string target = "p1";
    private float timer;
    private Vector3 destination;

    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        agent.speed = 5;

        manager = FindObjectOfType<GameManagerShowdown>();

        for (int i = 0; i < manager.allPlayers.Length; i++)
        {
            if (i == 0) p1 = manager.allPlayers[i].GetComponent<ShowdownController>();
            if (i == 1) p2 = manager.allPlayers[i].GetComponent<ShowdownController>();
            if (i == 2) p3 = manager.allPlayers[i].GetComponent<ShowdownController>();
            if (i == 3) p4 = manager.allPlayers[i].GetComponent<ShowdownController>();
        }

        target = RandomizePlayer();
    }

    private void Update()
    {
        if (!manager.done && !manager.paused && manager.start)
        {
            agent.isStopped = false;
            timer += Time.deltaTime;

            // The timer only grows while the match runs, so paused time does not count toward the
            // 15-second retarget.
            if (timer > 15)
            {
                target = RandomizePlayer();
                timer = 0;
            }

            // The destination is read from allPlayers every frame, so the enemy follows the player
            // as it moves. The position stored by RandomizePlayer is overwritten here.
            switch (target)
            {
                case "p1":
                    destination = manager.allPlayers[0].transform.position;
                    break;
                case "p2":
                    destination = manager.allPlayers[1].transform.position;
                    break;
                case "p3":
                    destination = manager.allPlayers[2].transform.position;
                    break;
                case "p4":
                    destination = manager.allPlayers[3].transform.position;
                    break;
            }
            // Once remain reaches zero, no new destination is set.
            if (manager.remain > 0)
            {
                MoveToLocation(destination);
            }
        }
        else
        {
            agent.isStopped = true;
        }
    }

    public bool MoveToLocation(Vector3 targetPoint)
    {
        if (agent.SetDestination(targetPoint))
        {
            return false;
        }
        agent.isStopped = false;
        return true;
    }

    private string RandomizePlayer()
    {
        string target = this.target;
        // Rolls a slot from 0 to 3. The roll is kept only if that slot's controller exists and its
        // count is above zero. Otherwise the previous target is returned, and the enemy keeps
        // chasing it until the next 15-second re-roll.
        int r = (int)Random.Range(0f, 4f);

        switch (r)
        {
            case 0:
                if (p1 != null && p1.count > 0)
                {
                    destination = p1.gameObject.transform.position;
                    target = "p1";
                }
                break;
            case 1:
                if (p2 != null && p2.count > 0)
                {
                    destination = p2.gameObject.transform.position;
                    target = "p2";
                }
                break;
            case 2:
                if (p3 != null && p3.count > 0)
                {
                    destination = p3.gameObject.transform.position;
                    target = "p3";
                }
                break;
            case 3:
                if (p4 != null && p4.count > 0)
                {
                    destination = p4.gameObject.transform.position;
                    target = "p4";
                }
                break;
        }

        return target;
    }
}
