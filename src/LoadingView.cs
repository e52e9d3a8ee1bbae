/*
 * Single loading overlay created by static Show from a Resources prefab. While it is enabled, a
 * self-restarting coroutine animates the dots after "Loading" once a second, and disabling stops
 * the chain.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : MonoBehaviour
{
    [SerializeField]
    private Text _loadingText;
    private static RectTransform s_loadingView;

    #region Unity lifecycle functions
    
	// Use this for initialization
	void OnEnable ()
	{
	    StartCoroutine(ProgressLoadingText(1));
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    #endregion

    #region Private functions

    IEnumerator ProgressLoadingText(int index)
    {
        // Index runs from 1 to 5 and wraps from 6 to 0; the loop adds index + 1 dots, so the text
        // shows 2, 3, 4, 5 and 6 dots, then 1, 2 and so on.
        if (index >= 6)
        {
            index = 0;
        }
        var text = "Loading";
        for (int i = 0; i<=index; i++)
        {
            text += ".";
        }

        _loadingText.text = text;
        yield return new WaitForSeconds(1.0f);
        // Each step starts a fresh coroutine instead of looping, so StopAllCoroutines in OnDisable
        // is what ends the chain.
        StartCoroutine(ProgressLoadingText(index + 1));

    }

    #endregion

    #region Publics

    public static void Show()
    {
        // A view still shown is removed first, so only one view is up and Hide removes it.
        Hide();
        s_loadingView = Instantiate(Resources.Load<RectTransform>("Garvotro/LoadingView"));
        if (s_loadingView != null)
            s_loadingView.localScale = Vector3.one;
    }

    public static void Hide()
    {
        if (s_loadingView!= null)
        {
            s_loadingView.gameObject.SetActive(false);
            Destroy(s_loadingView.gameObject);
        }
    }

    #endregion
}
