/*
 * Panel that slides in horizontally over a fading shadow and returns to the main list from its
 * close button, SaveCreation or CancelCreation. Start records the scene position as shown and
 * places the hidden position off to the left. Both UpdateContentObjects overloads activate the
 * object and run _showWindow, and DeactivateWindow runs HideWindow, which deactivates the object
 * once the slide ends. Raycast blocking is switched on when showing starts and off when hiding
 * starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class DonateWindow : WindowController
{
    public float movementSpeed;

    public CanvasGroup shadow;

    public RectTransform containerRectTransform;

    public Button CloseWindow;

    private CanvasGroup canvasGroup;

    private Vector2 shownPosition;

    private Vector2 hiddenPosition;

    void Start()
    {
        CloseWindow.onClick.AddListener(() =>
        {
            MainWindow.ChangeWindow(WindowType.MainList);
        });

        this.hiddenPosition = this.containerRectTransform.anchoredPosition;
        this.shownPosition = this.hiddenPosition;

        // The hidden x is -1.1 times the rect's height, so a height of 800 gives -880.
        this.hiddenPosition.x = -containerRectTransform.rect.height - containerRectTransform.rect.height * 0.1f;
        this.canvasGroup = GetComponent<CanvasGroup>();

        // The window starts inactive; ShowWindow activates it before starting the coroutine.
        this.gameObject.SetActive(false);
    }

    void Update()
    {

    }

    public override void SaveCreation()
    {
        MainWindow.ChangeWindow(WindowType.MainList);
    }

    public override void CancelCreation()
    {
        MainWindow.ChangeWindow(WindowType.MainList);
    }

    public override string GetHeaderTitle()
    {
        return string.Empty;
    }

    public override void UpdateContentObjects(int section = -1)
    {
        this.ShowWindow();
    }

    public override void RefreshContentObjects()
    {

    }

    public override void RefreshContentSize()
    { }

    public override void UpdateContentObjects(Section section)
    {
        this.ShowWindow();
    }

    private void ShowWindow()
    {
        this.gameObject.SetActive(true);
        // Any hide still running is stopped so it does not move the panel against the show.
        StopAllCoroutines();
        StartCoroutine(_showWindow());
    }

    private System.Collections.IEnumerator _showWindow()
    {
        //Setting initial values again.
        this.containerRectTransform.anchoredPosition = this.hiddenPosition;
        this.shadow.alpha = 0;
        this.Alpha = 1;
        // Input is blocked from the first frame of the slide, not only once the panel arrives.
        this.shadow.blocksRaycasts = true;
        this.RaycastsAreActive = true;

        while (this.containerRectTransform.anchoredPosition != this.shownPosition)
        {
            this.containerRectTransform.anchoredPosition = Vector2.MoveTowards(this.containerRectTransform.anchoredPosition,
                                                    this.shownPosition, movementSpeed * Time.deltaTime);

            // The shadow fades at movementSpeed / 1000 per second: a speed of 2000 takes 0.5 s to
            // reach full opacity.
            this.shadow.alpha = Mathf.MoveTowards(shadow.alpha, 1, movementSpeed / 1000f * Time.deltaTime);
            yield return null;
        }
    }

    public override void DeactivateWindow()
    {
        StopAllCoroutines();
        StartCoroutine(this.HideWindow());
    }

    private System.Collections.IEnumerator HideWindow()
    {
        this.shadow.alpha = 1;
        // Raycasts are released as soon as hiding starts, so the UI behind responds while the
        // panel is still sliding.
        this.shadow.blocksRaycasts = false;
        this.RaycastsAreActive = false;

        while (this.containerRectTransform.anchoredPosition != this.hiddenPosition)
        {
            this.containerRectTransform.anchoredPosition = Vector2.MoveTowards(this.containerRectTransform.anchoredPosition,
                                                    this.hiddenPosition, movementSpeed * Time.deltaTime);

            this.shadow.alpha = Mathf.MoveTowards(this.shadow.alpha, 0, movementSpeed / 1000f * Time.deltaTime);
            yield return null;
        }
        // The object is deactivated only after the panel reaches the hidden position.
        this.gameObject.SetActive(false);
        this.Alpha = 0;

    }
}
