/*
 * Drives a single modal panel that slides up from below the screen while a shadow fades in, used
 * either as a message with up to two buttons or as a loading screen. Each show and hide runs as a
 * coroutine gated by containerStatus, which cycles Hidden, TurningOn, OnScreen, TurningOff and
 * back to Hidden. Requests made while the panel is busy therefore wait their turn instead of
 * overlapping. Message buttons close the panel before running their action, and the loading screen
 * stays up until StopLoading sets TurnOff.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PopUpController : Singleton<PopUpController>
{
    public float movementSpeed;

    public CanvasGroup Shadow;
    public RectTransform MainContainerRect;
    public Text Title;
    public Text Description;
    public Text Button1Label;
    public Text Button2Label;
    public Text LoadingDescription;
    public Button Button1;
    public Button Button2;
    /// <summary>
    /// Each coroutine waits for the state it starts from, which is what puts overlapping show and
    /// hide requests in order.
    /// </summary>
    WindowStatus containerStatus;

    Vector2 shownPosition;
    Vector2 hiddenPosition;

    public RawImage LoadingBase;
    /// <summary>
    /// Set by StopLoading and cleared by the loading coroutine once it starts hiding; a call made
    /// before the panel finishes sliding in is kept and ends the wait at once.
    /// </summary>
    bool TurnOff;
    Vector3 rot;
    // Use this for initialization
    void Start()
    {
        // The shown position is the panel's layout position; the hidden one sits a panel height
        // plus 10% below zero, so a 400-unit-tall panel hides at y = -440.
        hiddenPosition = MainContainerRect.anchoredPosition;
        shownPosition = hiddenPosition;
        hiddenPosition.y = -MainContainerRect.rect.height - MainContainerRect.rect.height * 0.1f;
        Shadow.alpha = 0f;
        MainContainerRect.gameObject.SetActive(false);
    }

    public static void Show(string title, string description, string button1 = "", System.Action button1Action = null, string button2 = "", System.Action button2Action = null)
    {
        Instance._Show(title,description,button1,button1Action,button2,button2Action);
    }

    public static void Show(string description)
    {
        Instance._Show(string.Empty, description, string.Empty, null, string.Empty, null);
    }

    private void _Show(string title, string description, string button1 = "", System.Action button1Action = null, string button2 = "", System.Action button2Action = null)
    {
        StartCoroutine(_StartShow(title,description,button1,button1Action,button2,button2Action));
    }

    private IEnumerator _StartShow(string title, string description, string button1 = "", System.Action button1Action = null, string button2 = "", System.Action button2Action = null)
    {
        // Several queued shows can see Hidden in the same frame, but the first to run sets
        // TurningOn, so the others keep waiting.
        while (containerStatus != WindowStatus.Hidden)
        { yield return null; }

        containerStatus = WindowStatus.TurningOn;
        LoadingBase.gameObject.SetActive(false);

        if (title == string.Empty)
        {
            Title.text = string.Empty;
            Title.gameObject.SetActive(false);
        }
        else
        {
            Title.text = title;
            Title.gameObject.SetActive(true);
        }
            Description.gameObject.SetActive(true);
            Description.text = description;


        // A button is shown when it has a label or an action, so an empty label with an action
        // still shows it.
        if (button1 == string.Empty && button1Action == null)
        {
            Button1.gameObject.SetActive(false);
        }
        else
        {
            Button1Label.text = button1;
            // Listeners are cleared first so actions from an earlier popup do not fire; CloseInfo
            // is added before the caller's action, so the hide starts before the action runs.
            Button1.onClick.RemoveAllListeners();
            Button1.onClick.AddListener(delegate { CloseInfo(); });

            if (button1Action != null)
            {
                Button1.onClick.AddListener(delegate { button1Action(); });
            }

            Button1.gameObject.SetActive(true);
        }

        if (button2 == string.Empty && button2Action == null)
        {
            Button2.gameObject.SetActive(false);
        }
        else
        {
            Button2Label.text = button2;
            Button2.onClick.RemoveAllListeners();
            Button2.onClick.AddListener(delegate { CloseInfo(); });

            if (button2Action != null)
            {
                Button2.onClick.AddListener(delegate { button2Action(); });
            }
            
            Button2.gameObject.SetActive(true);
        }
        
        MainContainerRect.gameObject.SetActive(true);
        Shadow.blocksRaycasts = true;
        MainContainerRect.anchoredPosition = hiddenPosition;
        Shadow.alpha = 0f;
        // The panel moves movementSpeed units per second while the shadow fades at
        // movementSpeed/300 per second, so at 600 the alpha rises 2 per second and reaches 1 in
        // half a second, whatever the distance.
        while (MainContainerRect.anchoredPosition != shownPosition)
        {
            MainContainerRect.anchoredPosition = Vector2.MoveTowards(MainContainerRect.anchoredPosition, shownPosition, movementSpeed * Time.deltaTime);
            Shadow.alpha = Mathf.MoveTowards(Shadow.alpha, 1f, (movementSpeed / 300) * Time.deltaTime);
            yield return null;
        }
        // The loop ends on position alone, so the alpha is forced to its end value in case the
        // fade was slower.
        Shadow.alpha = 1f;
        containerStatus = WindowStatus.OnScreen;
    }

    public static void CloseInfo()
    {
        Instance._HideInfo();
    }

    private void _HideInfo()
    {
        StartCoroutine(_StartHideInfo());
    }

    private IEnumerator _StartHideInfo()
    {
        // Closing waits until the panel is fully on screen, so a close during the slide-in takes
        // effect after it finishes; the loading screen never reaches OnScreen, so this does not
        // close it.
        while (containerStatus != WindowStatus.OnScreen)
            yield return null;

        containerStatus = WindowStatus.TurningOff;
        Shadow.alpha = 1f;
        while (MainContainerRect.anchoredPosition != hiddenPosition)
        {
            MainContainerRect.anchoredPosition = Vector2.MoveTowards(MainContainerRect.anchoredPosition, hiddenPosition, movementSpeed * Time.deltaTime);
            Shadow.alpha = Mathf.MoveTowards(Shadow.alpha, 0f, (movementSpeed / 300) * Time.deltaTime);
            yield return null;
        }
        Shadow.alpha = 0f;
        MainContainerRect.gameObject.SetActive(false);
        Shadow.blocksRaycasts = false;
        containerStatus = WindowStatus.Hidden;
    }

    private void ShowLoadingIcon()
    {
        // The loading layout replaces the message content: title only, no description or buttons,
        // and the loading image shown.
        Title.text = "Carregando...";
        Title.gameObject.SetActive(true);
        Description.gameObject.SetActive(false);
        Button1.gameObject.SetActive(false);
        Button2.gameObject.SetActive(false);
        LoadingBase.gameObject.SetActive(true);
    }

    public static void StopLoading()
    {
        Instance._StopLoading();
    }
    private void _StopLoading()
    {
        TurnOff = true;
    }

    public static void ShowLoading()
    {
        Instance._StartLoading();
    }

    private void _StartLoading()
    {
        StartCoroutine(_Show());
    }

    public void SetLoadingDescription(string text)
    {
        LoadingDescription.gameObject.SetActive(true);
        LoadingDescription.text = text;
    }

    public IEnumerator _Show()
    {
        while (containerStatus != WindowStatus.Hidden)
        { yield return null; }
        ShowLoadingIcon();
        containerStatus = WindowStatus.TurningOn;
        MainContainerRect.gameObject.SetActive(true);
        Shadow.blocksRaycasts = true;
        MainContainerRect.anchoredPosition = hiddenPosition;
        Shadow.alpha = 0f;
        while (MainContainerRect.anchoredPosition != shownPosition)
        {
            MainContainerRect.anchoredPosition = Vector2.MoveTowards(MainContainerRect.anchoredPosition, shownPosition, movementSpeed * Time.deltaTime);
            Shadow.alpha = Mathf.MoveTowards(Shadow.alpha, 1f, (movementSpeed / 300) * Time.deltaTime);
            yield return null;
        }
        Shadow.alpha = 1f;
        rot = Vector3.zero;
        // The panel holds here until StopLoading; containerStatus stays TurningOn meanwhile, so
        // queued popups keep waiting.
        while (!TurnOff)
        {

            yield return null;
        }

        TurnOff = false;

        containerStatus = WindowStatus.TurningOff;
        Shadow.alpha = 1f;
        while (MainContainerRect.anchoredPosition != hiddenPosition)
        {
            MainContainerRect.anchoredPosition = Vector2.MoveTowards(MainContainerRect.anchoredPosition, hiddenPosition, movementSpeed * Time.deltaTime);
            Shadow.alpha = Mathf.MoveTowards(Shadow.alpha, 0f, (movementSpeed / 300) * Time.deltaTime);
            yield return null;
        }
        Shadow.alpha = 0f;
        MainContainerRect.gameObject.SetActive(false);
        Shadow.blocksRaycasts = false;
        // The text set through SetLoadingDescription is hidden and cleared so the next loading
        // screen starts empty.
        LoadingDescription.gameObject.SetActive(false);
        LoadingDescription.text = string.Empty;
        containerStatus = WindowStatus.Hidden;
    }
}
