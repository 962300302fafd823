/*
 * Starts an asynchronous scene load and shows a loading screen whose slider and percentage text
 * follow the load until it finishes; only the first request on a given instance is acted on.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
    public GameObject loadingScreen;
    public Slider slider;
    public Text progressText;

    AsyncOperation async;
    public static LevelLoader instance;
    private bool doOnce;

    public void LoadLevel (int sceneIndex)
    {
        StartCoroutine(LoadAsync(sceneIndex));
    }

    IEnumerator LoadAsync(int sceneIndex)
    {
        if (!doOnce)
        {
            doOnce = true;

            async = SceneManager.LoadSceneAsync(sceneIndex);
            loadingScreen.SetActive(true);

            while (!async.isDone)
            {
                // Unity's load progress stops at 0.9 until activation, so 0.45 becomes 0.5 and
                // shows "50%".
                float progress = Mathf.Clamp01(async.progress / .9f);
                slider.value = progress;
                progressText.text = ((int)(progress * 100)).ToString() + "%";
                yield return null;
            }
        }
    }
}
