using UnityEngine;

/// <summary>
/// A window MainWindow switches to. Its CanvasGroup gives its alpha and whether it takes touches.
/// </summary>
public abstract class WindowController : MonoBehaviour
{
    public float Alpha
    {
        get { return GetComponent<CanvasGroup>().alpha; }
        set { GetComponent<CanvasGroup>().alpha = value; }
    }

    public bool RaycastsAreActive
    {
        get { return GetComponent<CanvasGroup>().blocksRaycasts; }
        set { GetComponent<CanvasGroup>().blocksRaycasts = value; }
    }

    /// <summary>
    /// True while the window is hiding and clearing itself.
    /// </summary>
    public bool IsFinalizing { get; protected set; }

    public abstract void UpdateContentObjects(int section = -1);

    public abstract void UpdateContentObjects(Section section);

    public abstract void RefreshContentObjects();

    public abstract void RefreshContentSize();

    public abstract string GetHeaderTitle();

    public abstract void SaveCreation();

    public abstract void CancelCreation();

    /// <summary>
    /// Called when another window takes over. A window that stays on screen beneath the next one
    /// keeps this.
    /// </summary>
    public virtual void DeactivateWindow()
    {
    }

    protected Section LoadNewSection(int id)
    {
        return new Section(id);
    }
}
