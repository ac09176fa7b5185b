using UnityEngine;

/// <summary>
/// While enabled, shows the object (its CanvasGroup at alpha 1) only when its rect is visible
/// from the camera.
/// </summary>
public class HideOnInvisible : MonoBehaviour
{
    void Update()
    {
        CheckVisibility();
    }

    public void CheckVisibility()
    {
        GetComponent<CanvasGroup>().alpha = GetComponent<RectTransform>().IsVisibleFrom(Camera.main) ? 1f : 0f;
    }
}
