/*
 * A confirmation popup driven by static Show, which loads the prefab from Resources when no live
 * instance exists. Show then sets the close button, the text, and either the single yes button or
 * the yes/cancel pair. The callback is kept statically and run by OnOK; OnClose and Hide destroy
 * the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CrazyModeView : MonoBehaviour
{
    public static CrazyModeView instance;
    private static RectTransform s_popup = null;
    private static Action s_callback = null;
	
	public GameObject closeButton;
    public GameObject yesBtn01;
    public GameObject yesBtn02;
    public GameObject cancelBtn02;

    public Text descriptionText;
    public Text yes02Text;
    public Text cancel02Text;
    
    void Awake()
    {
        instance = this;
    }

    public void OnClose()
    {
        s_popup.gameObject.SetActive(false);
        Destroy(s_popup.gameObject);
    }

    public void OnOK()
    {
        // OnOK only runs the callback and leaves the popup open.
        if (s_callback != null)
        {
            s_callback();
        }
    }

    public static void Show(Action _callback, bool _withCloseButton, string _descriptionStr, string _yes02Text = "", string _cancel02Text = "", bool _signleBtn = true)
    
    {
        s_callback = _callback;
        // instance is set in Awake of the spawned copy; a destroyed popup compares equal to null
        // in Unity, so Show after Hide builds a new one.
        if (instance == null)
        {
            s_popup = Instantiate(Resources.Load<RectTransform>("Garvotro/CrazyModeView"));
            s_popup.localScale = Vector3.one;
        }
        CrazyModeView crazyModeView = s_popup.GetComponent<CrazyModeView>();

        crazyModeView.closeButton.SetActive(_withCloseButton);
        crazyModeView.descriptionText.text = _descriptionStr;
        // _signleBtn true shows only yesBtn01; false shows yesBtn02 and cancelBtn02 with the given
        // labels.
        crazyModeView.yesBtn01.SetActive(_signleBtn);
        crazyModeView.yesBtn02.SetActive(!_signleBtn);
        crazyModeView.cancelBtn02.SetActive(!_signleBtn);
        crazyModeView.yes02Text.text = _yes02Text;
        crazyModeView.cancel02Text.text = _cancel02Text;
    }

    public static void Hide()
    {
        if (s_popup != null)
        {
            s_popup.gameObject.SetActive(false);
            Destroy(s_popup.gameObject);
        }
    }
}
