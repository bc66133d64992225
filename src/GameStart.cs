/*
 * Loading screen that sets the camera size and loads the menu scene in the background, showing
 * progress on a slider until the scene is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameStart : Singleton<GameStart>
{
    public Slider loadingBar;
    public GameObject loadingImage;
    AsyncOperation async;
    public void Start()
    {
        Camera.main.orthographicSize = BackGround.Instance.getSizeCamera();
       loadingImage.SetActive(true);
        // Loading begins at once in Start; the slider follows AsyncOperation.progress until
        // isDone.
        StartCoroutine(LoadLevelWithBar("SceneMenu"));
    }

    IEnumerator LoadLevelWithBar(string scene)
    {
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        async = SceneManager.LoadSceneAsync(scene);

        while (!async.isDone)
        {
            loadingBar.value = async.progress;
            yield return null;
        }
    }
    
    IEnumerator AsynchronousLoad(string scene)
    {

        yield return null;
        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);
        // With activation held back, Unity stops progress at 0.9 until allowSceneActivation is set
        // to true.
        ao.allowSceneActivation = false;

        while (!ao.isDone)
        {
            loadingBar.value = ao.progress;
            // [0, 0.9] > [0, 1]
            float progress = Mathf.Clamp01(ao.progress / 0.9f);
            // Approximately is used because progress is a float; the scene is released once
            // loading has reached its 0.9 hold point.
            if (Mathf.Approximately(ao.progress, 0.9f))  //hàm xấp sỉ đc gán kèm điều kiện
            {
                ao.allowSceneActivation = true;
            }

            yield return null;
        }
    }

}
