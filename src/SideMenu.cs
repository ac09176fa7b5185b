/*
 * Slides the section menu in and out and rebuilds its entries from the database. Start records the
 * container's laid-out position as the shown one, derives an off-screen hidden one and wires the
 * buttons. UpdateList then replaces the pooled entries with fresh ones, and each entry takes the
 * current delete mode. Each slide runs as one coroutine, and starting another cancels the one
 * still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sliding menu: one entry per top-level section in natural order, and the buttons for edit
/// mode, a new section, the credits and the donations.
/// </summary>
public class SideMenu : Singleton<SideMenu>
{
    public float movementSpeed;
    public RectTransform containerRectTransform;
    public Transform content;
    public Button openButton;
    public Button editButton;
    public Button newSectionButton;
    public Button creditsButton;
    public Button donateButton;

    private List<SideMenuContentButton> entries = new List<SideMenuContentButton>();
    private bool isDeleteMode;
    private Vector2 shownPosition;
    private Vector2 hiddenPosition;

    void Start()
    {
        shownPosition = containerRectTransform.anchoredPosition;
        hiddenPosition = shownPosition;
        // Only x changes: 1.1 widths to the left clears the screen with some margin; a width of
        // 1080, for example, gives -1188.
        hiddenPosition.x = -containerRectTransform.rect.width * 1.1f;

        openButton.onClick.AddListener(() => Slide(true));
        editButton.onClick.AddListener(() =>
        {
            // The mode is flipped once and pushed to every entry; UpdateList gives later entries
            // the same mode.
            isDeleteMode = !isDeleteMode;
            foreach (SideMenuContentButton entry in entries)
            {
                entry.SetDeleteStatus(isDeleteMode);
            }
        });
        newSectionButton.onClick.AddListener(() => Open(WindowType.CreateSection));
        creditsButton.onClick.AddListener(() => Open(WindowType.Credits));
        donateButton.onClick.AddListener(() => Open(WindowType.Donate));

        UpdateList();
    }

    private void Open(WindowType window)
    {
        // Hiding first keeps the menu from staying over the window that opens.
        Hide();
        MainWindow.ChangeWindow(window);
    }

    public void UpdateList()
    {
        foreach (SideMenuContentButton entry in entries)
        {
            // Destroyed entries test false, so only live ones go back to the pool.
            if (entry)
            {
                PoolingController.PoolObject(entry.gameObject);
            }
        }
        entries.Clear();

        // Only top-level sections are listed; nested ones are not shown here.
        List<SQLReturn> sections = Section.GetAll(false, CategoryType.Category);
        NaturalComparer comparer = new NaturalComparer(NaturalComparerOptions.None, NaturalComparerDirection.Ascending);
        sections.Sort((a, b) => comparer.Compare(a.name, b.name));
        foreach (SQLReturn section in sections)
        {
            SideMenuContentButton entry = PoolingController.RequestObject<SideMenuContentButton>(content);
            entry.Initialize(section.id);
            entry.SetDeleteStatus(isDeleteMode);
            entries.Add(entry);
        }
    }

    public static void UpdateSelectorsHighlights()
    {
        foreach (SideMenuContentButton entry in Instance.entries)
        {
            if (entry)
            {
                entry.UpdateHighlights();
            }
        }
    }

    public static void Hide()
    {
        Instance.Slide(false);
    }

    private void Slide(bool show)
    {
        // Stopping first keeps a new slide from fighting one still under way.
        StopAllCoroutines();
        StartCoroutine(_Slide(show));
    }

    private IEnumerator _Slide(bool show)
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        Vector2 destination = show ? shownPosition : hiddenPosition;
        // Alpha goes to 1 even when hiding, so the menu stays visible while it slides out.
        // Raycasts are blocked only while shown, so a hiding menu lets touches through at once.
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = show;
        while (containerRectTransform.anchoredPosition != destination)
        {
            // MoveTowards steps at most movementSpeed times deltaTime and lands exactly on the
            // destination, which ends the loop. At 8000 and 0.016 s a frame it moves 128 per
            // frame, so covering 1188 takes 10 frames.
            containerRectTransform.anchoredPosition = Vector2.MoveTowards(containerRectTransform.anchoredPosition, destination, movementSpeed * Time.deltaTime);
            yield return null;
        }
        if (!show)
        {
            canvasGroup.alpha = 0f;
        }
    }
}
