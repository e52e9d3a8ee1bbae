/*
 * Drives a loading screen. It sets the logo sprite from Resources, waits one frame, then loads the
 * next scene in build order asynchronously and shows the load progress on a fill image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{
    [SerializeField]
    Image progressBar;
    public GameObject imageLogo;


    IEnumerator Start()
    {
        Sprite imageLoad = Resources.Load("UI/Logo cn", typeof(Sprite)) as Sprite;
        imageLogo.GetComponent<Image>().sprite = imageLoad;
        // Waits one frame so loading starts only after the logo sprite is assigned.
        yield return null;

        StartCoroutine(LoadMainScene());
    }

    IEnumerator LoadMainScene()
    {
        AsyncOperation gameLevel = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex + 1);

        // With scene activation left on, progress reaches 1 once the new scene activates, which
        // ends the loop.
        while (gameLevel.progress < 1)
        {
            progressBar.fillAmount = gameLevel.progress; 
            yield return new WaitForEndOfFrame();
        }
    }
}
