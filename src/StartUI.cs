/*
 * Runs the title screen as timed phases driven by time, finished and proceeded. For about two
 * seconds the panel fades from black to white. Then a prompt appears and pulses, while the panel
 * grows and shrinks in alternate whole seconds. A key press plays a sound and fades both to black
 * over two more seconds, after which LevelLoader is called with 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartUI : MonoBehaviour
{
    /// <summary>
    /// Seconds since start; its truncated whole value chooses both the phase and the pulse
    /// direction.
    /// </summary>
    float time;
    float sceneAway;
    public Text txtPress;
    Color original;
    /// <summary>
    /// Once set, the else branch fades out instead of fading in.
    /// </summary>
    bool finished;
    bool proceeded;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        finished = false;
        proceeded = false;
        GetComponent<Image>().color = new Color(0, 0, 0, 1);
        txtPress.color = new Color(0, 0, 0, 1);
        txtPress.gameObject.SetActive(false);
        // Saves the starting black so the fade can step it each frame.
        original = GetComponent<Image>().color;

    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        if (((int)time) >= 2 && proceeded == false)
        {
            finished = true;
            txtPress.gameObject.SetActive(true);
            if ((int)time % 2 == 0)
            {
                // Even seconds, such as 2.0 to 2.99, grow the panel and odd ones shrink it, by
                // about 1/16 per second.
                transform.localScale = new Vector3(transform.localScale.x + Time.deltaTime/16, transform.localScale.y + Time.deltaTime / 16, 1);
            }
            else
            {
                transform.localScale = new Vector3(transform.localScale.x - Time.deltaTime/16, transform.localScale.y - Time.deltaTime / 16, 1);
            }
            textAppearance();
            if (Input.anyKeyDown)
            {
                FindObjectOfType<AudioManager>().Play("Starter");
                proceeded = true;
            }
        }
        else
        {
            if (finished == false)
            {
                // Gaining deltaTime/2 per frame, each channel climbs from 0 to about 1 in two
                // seconds.
                original = new Color(original.r + Time.deltaTime / 2, original.g + Time.deltaTime / 2, original.b + Time.deltaTime / 2, 1);
                GetComponent<Image>().color = original;
            }
            else
            {
                sceneAway += Time.deltaTime;
                // Dropping 0.5 per second, the colors go from 1 to 0 in the two seconds before
                // sceneAway reaches 2.
                if (((int)sceneAway) < 2)
                {
                    txtPress.color = new Color(txtPress.color.r - Time.deltaTime / 2, txtPress.color.g - Time.deltaTime / 2, txtPress.color.b - Time.deltaTime / 2);
                    original = new Color(original.r - Time.deltaTime / 2, original.g - Time.deltaTime / 2, original.b - Time.deltaTime / 2, 1);
                    GetComponent<Image>().color = original;
                }
                else
                {
                    FindObjectOfType<LevelLoader>().LoadLevel(1);
                }
            }
        }
    }
    /// <summary>
    /// Moves each channel of the prompt by deltaTime per frame, up in even seconds and down in odd,
    /// so it goes from black to white and back every two seconds.
    /// </summary>
    void textAppearance()
    {
        Color hold;
        if ((int)time % 2 == 0)
        {
            hold = new Color(txtPress.color.r + Time.deltaTime, txtPress.color.g + Time.deltaTime, txtPress.color.b + Time.deltaTime);
        }
        else
        {
            hold = new Color(txtPress.color.r - Time.deltaTime, txtPress.color.g - Time.deltaTime, txtPress.color.b - Time.deltaTime);
        }
        txtPress.color = hold;
    }
}
