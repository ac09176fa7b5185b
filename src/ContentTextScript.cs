/*
 * Shows one text cell of a pooled list row, with a separator tint and, for long values, an expand
 * button that opens the full text in a pop-up. Initialize stores the raw string and shows a
 * single-line, number-formatted copy. SetIsUnfolded swaps the separator colour and the button's
 * visibility. SetSize and SetHorizontalPosition only record targets, which Update then writes to
 * the RectTransform. DoReset returns the cell to the "-" placeholder and folded state so the pool
 * can reuse it.
 */
using ExtensionMethods;
using UnityEngine;
using UnityEngine.UI;

public class ContentTextScript : MonoBehaviour, IPoolable
{
    public Image separator;

    public string value;

    public Color selectedColor;

    public Button expandIcon;

    public Text text;

    /// <summary>
    /// Captured in Awake before any selection, so SetIsUnfolded(false) can restore the tint after
    /// selectedColor has replaced it.
    /// </summary>
    private Color originalSeparator;

    private RectTransform rectTransform;

    private int columnIndex;

    /// <summary>
    /// These flags are set but never cleared, so after the first SetSize or SetHorizontalPosition
    /// call Update rewrites that value on every frame.
    /// </summary>
    private bool updateSize;

    private bool updatePosition;

    private Vector2 newSize;

    private Vector2 newPosition;

    private void Awake()
    {
        this.rectTransform = this.GetComponent<RectTransform>();
        this.originalSeparator = this.separator.color;
    }

    public void Initialize(string str)
    {
        //Setting up string to avoid empty ones.
        if (str == string.Empty || str == null)
            str = "-";

        // The label may be unset, but value is still stored because SetIsUnfolded checks its
        // length.
        if (this.text != null)
            this.text.text = str.RemoveLineEndings().FormatNumber();
        
        value = str;

        if (str.Length >= 70)
        {
            // Listeners are cleared before one is added, so repeated Initialize calls on a reused
            // cell leave a single handler.
            this.expandIcon.onClick.RemoveAllListeners();
            this.expandIcon.onClick.AddListener(() =>
            {
                // The lambda captures str before RemoveLineEndings and FormatNumber, so the pop-up
                // shows the unformatted text.
                PopUpController.Show("Texto Completo", str, "Ok");
            });
        }
    }

    void Update()
    {
        if (this.updateSize)
            this.rectTransform.sizeDelta = this.newSize;
        if (this.updatePosition)
            this.rectTransform.anchoredPosition = this.newPosition;
    }

    public void SetSize(float width)
    {
        newSize.x = width;
        // The height copies the parent's rect height at the time of the call; only the width comes
        // from the caller.
        newSize.y = this.transform.parent.GetComponent<RectTransform>().rect.height;
        updateSize = true;
    }

    public void SetHorizontalPosition(float position)
    {
        // Starts from the current anchored position so that only x changes and y is kept.
        newPosition = rectTransform.anchoredPosition;
        newPosition.x = position;
        updatePosition = true;
    }

    public void SetIsUnfolded(bool status)
    {
        if (status)
        {
            this.separator.color = this.selectedColor;
            // The same 70 characters as in Initialize, where the listener is set.
            if (value.Length >= 70)
            {
                this.expandIcon.gameObject.SetActive(true);
            }
        }
        else
        {
            this.separator.color = this.originalSeparator;
            this.expandIcon.gameObject.SetActive(false);
        }
    }

    public void DoReset()
    {
        // The empty string becomes "-", whose length is under 70, so the expand button stays
        // hidden until new content arrives.
        this.Initialize(string.Empty);
        this.SetIsUnfolded(false);
    }

    public void DoActivate()
    { }
}
