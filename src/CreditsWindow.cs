/*
 * Slides a content panel up from below its resting place and fades in a shadow when shown, then
 * runs the reverse when deactivated. Start records the resting position and hides the object. A
 * later UpdateContentObjects call then reactivates it and starts the show coroutine. The close
 * button, save and cancel all send the app back to the main list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CreditsWindow : WindowController
{
    public float movementSpeed;
    public CanvasGroup shadow;
    public RectTransform containerRectTransform;
    public Button CloseWindow;
    CanvasGroup canvasGroup;

    private Vector2 shownPosition;
    private Vector2 hiddenPosition;

    private void Start()
    {
        CloseWindow.onClick.AddListener(() => {
            MainWindow.ChangeWindow(WindowType.MainList, -1);
        }); 
        // The position at Start is where the panel rests when shown; the hidden y sits a further
        // 10% of the panel's height below, so a height of 500 gives -550.
        hiddenPosition = containerRectTransform.anchoredPosition;
        shownPosition = hiddenPosition;
        hiddenPosition.y = -containerRectTransform.rect.height - containerRectTransform.rect.height * 0.1f;
        canvasGroup = GetComponent<CanvasGroup>();
        gameObject.SetActive(false);
    }

    private void Update()
    {
    }


    public override void SaveCreation()
    {
        MainWindow.ChangeWindow(WindowType.MainList, -1);
    }

    public override void CancelCreation()
    {
        MainWindow.ChangeWindow(WindowType.MainList, -1);
    }

    public override string GetHeaderTitle()
    {
        return string.Empty;
    }

    public override void UpdateContentObjects(int section = -1)
    {
        ShowWindow();
    }

    public override void RefreshContentObjects()
    {
    }

    public override void RefreshContentSize()
    {
    }

    public override void UpdateContentObjects(Section section)
    {
        ShowWindow();
    }

    private void ShowWindow()
    {
        // The object is activated first because coroutines cannot start on an inactive GameObject,
        // and stopping any running ones keeps a hide and a show from moving the panel at once.
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(_showWindow());
    }

    private IEnumerator _showWindow()
    {
        containerRectTransform.anchoredPosition = hiddenPosition;
        shadow.alpha = 0.0f;
        Alpha = 1.0f;
        shadow.blocksRaycasts = true;
        RaycastsAreActive = true;
        while (containerRectTransform.anchoredPosition != shownPosition)
        {
            containerRectTransform.anchoredPosition = Vector2.MoveTowards(containerRectTransform.anchoredPosition, shownPosition, movementSpeed * Time.deltaTime);
            // The shadow fades at movementSpeed/1000 per second, so 2000 gives 2 per second, but
            // it only fades while the panel is still moving.
            shadow.alpha = Mathf.MoveTowards(shadow.alpha, 1.0f, (movementSpeed / 1000f) * Time.deltaTime);
            yield return null;
        }
    }

    public override void DeactivateWindow()
    {
        StopAllCoroutines();
        StartCoroutine(HideWindow());
    }

    private IEnumerator HideWindow()
    {
        shadow.alpha = 1f;
        shadow.blocksRaycasts = false;
        RaycastsAreActive = false;
        while (containerRectTransform.anchoredPosition != hiddenPosition)
        {
            containerRectTransform.anchoredPosition = Vector2.MoveTowards(containerRectTransform.anchoredPosition, hiddenPosition, movementSpeed * Time.deltaTime);
            shadow.alpha = Mathf.MoveTowards(shadow.alpha, 0f, (movementSpeed / 1000f) * Time.deltaTime);
            yield return null;
        }
        // Deactivating only after the panel reaches the hidden spot lets the slide finish on
        // screen.
        gameObject.SetActive(false);
        Alpha = 0f;
    }
}
