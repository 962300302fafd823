/*
 * Makes a player's weak point pulse between transparent and opaque once the match starts, and fade
 * out after the player runs out of lives.
 */
using System.Collections;
using System.Collections.Generic;


using UnityEngine;

public class WeakSpot : MonoBehaviour
{
    private ShowdownController player;
    private MeshRenderer render;
    private bool sumColor;
    private bool doOnce;

    // Start is called before the first frame update
    void Start()
    {
        player = GetComponentInParent<ShowdownController>();
        render = gameObject.GetComponent<MeshRenderer>();
        render.material.color = Color.white;
    }

    // Update is called once per frame
    void Update()
    {
        // The manager is looked up every frame until the start flag is seen; doOnce keeps the
        // coroutine from starting twice.
        if (FindObjectOfType<GameManagerShowdown>().start && !doOnce)
        {
            StartCoroutine("PlayerMidGame");
            doOnce = true;
        }
    }

    IEnumerator PlayerMidGame()
    {
        Color actual = render.material.color;

        while (player.count > 0)
        {
            // Alpha changes by one frame's deltaTime per step, so each half of the pulse takes
            // about one second.
            if (render.material.color.a <= 0f)
            {
                sumColor = true;
            }
            else if (render.material.color.a >= 1f)
            {
                sumColor = false;
            }

            if (sumColor)
            {
                actual = new Color(render.material.color.r, render.material.color.g, render.material.color.b, render.material.color.a + Time.deltaTime);
            }
            else
            {
                actual = new Color(render.material.color.r, render.material.color.g, render.material.color.b, render.material.color.a - Time.deltaTime);
            }

            render.material.color = actual;
            yield return new WaitForSeconds(Time.deltaTime);
        }

        // The fade steps down by a third of deltaTime, so from full alpha it takes about three
        // seconds, e.g. roughly 180 steps at 60 fps.
        for (float i = render.material.color.a; i > 0; i -= Time.deltaTime / 3)
        {
            render.material.color = new Color(render.material.color.r, render.material.color.g, render.material.color.b, i);
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
}
