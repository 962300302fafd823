/*
 * While the match is started, unpaused and not done, with players remaining, spawns the enemyAI
 * prefab as a child of this object every five seconds.
 */
using UnityEngine;

public class SpawnerAIShowdown : MonoBehaviour
{
    [SerializeField]
    private GameObject enemyAI;
    private float timer;
    private GameManagerShowdown manager;

    private void Start()
    {
        timer = 0;
        manager = FindObjectOfType<GameManagerShowdown>();
    }

    private void Update()
    {
        if (!manager.paused && manager.remain > 0 && !manager.done && manager.start)
        {
            timer += Time.deltaTime;

            if (timer >= 5)
            {
                timer = 0;
                Instantiate(enemyAI, transform);
            }
        }
    }
}
