using UnityEngine;

/// <summary>
/// Popup asking the player for a review. Only one is shown at a time.
/// </summary>
public class ReviewView : MonoBehaviour
{
    private static RectTransform s_reviewView;

    public GameObject closeButton;

    public static void Show(bool _withCloseButton)
    {
        if (s_reviewView == null)
        {
            s_reviewView = Instantiate(Resources.Load<RectTransform>("Garvotro/ReviewView"));
            s_reviewView.localScale = Vector3.one;
        }
        s_reviewView.GetComponent<ReviewView>().closeButton.SetActive(_withCloseButton);
    }

    public void OnCloseClick()
    {
        Hide();
    }

    public static void Hide()
    {
        if (s_reviewView != null)
        {
            s_reviewView.gameObject.SetActive(false);
            Destroy(s_reviewView.gameObject);
        }
    }
}
