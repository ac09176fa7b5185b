/*
 * Switches the app between its five window controllers and keeps the header title in step with
 * them. ChangeWindow goes through Switch, which deactivates the outgoing controller only when the
 * type really changes, records the new one and sets the title. It then fills the window and reads
 * the title once more. EditObject and EditSection take the same Switch path but fill the form with
 * an existing record or section instead of an id.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the windows and the header. One window is current; changing to another deactivates the
/// current one, shows the new one's title and fills it.
/// </summary>
public class MainWindow : Singleton<MainWindow>
{
    public MainListController mainList;
    public CreateObject createObject;
    public CreateSectionMainController createSection;
    public CreditsWindow credits;
    public DonateWindow donate;

    [Header("Header")]
    public Text headerTitle;
    public Button addButton;
    public Button editButton;

    public WindowController CurrentWindow { get; private set; }
    public WindowType CurrentWindowType { get; private set; }

    /// <summary>
    /// Runs before Start, so Start's first ChangeWindow(MainList) finds the type unchanged and
    /// deactivates nothing.
    /// </summary>
    void Awake()
    {
        CurrentWindowType = WindowType.MainList;
        CurrentWindow = mainList;
    }

    void Start()
    {
        // The section id is read when the button is clicked, so the create form always targets the
        // section shown at that moment.
        addButton.onClick.AddListener(() => ChangeWindow(WindowType.CreateObject, mainList.GetCurrentSection().Id));
        editButton.onClick.AddListener(mainList.SwitchEditMode);
        ChangeWindow(WindowType.MainList);
    }

    public static void ChangeWindow(WindowType type, int id = -1)
    {
        WindowController window = Instance.Switch(type);
        // The title is set again after filling because a title can depend on content: the main
        // list's title is the name of the section it has just loaded.
        window.UpdateContentObjects(id);
        Instance.headerTitle.text = window.GetHeaderTitle();
    }

    public static void RefreshWindow()
    {
        Instance.CurrentWindow.RefreshContentObjects();
        Instance.headerTitle.text = Instance.CurrentWindow.GetHeaderTitle();
    }

    public void SetCurrentWindow(WindowType type)
    {
        CurrentWindowType = type;
        CurrentWindow = GetWindow(type);
        headerTitle.text = CurrentWindow.GetHeaderTitle();
    }

    public void EditObject(CustomObject editableObject)
    {
        // Unlike ChangeWindow, this path activates the form and makes it opaque itself, and only
        // then fills it with the record.
        Switch(WindowType.CreateObject);
        createObject.gameObject.SetActive(true);
        createObject.Alpha = 1f;
        createObject.UpdateContentObjects(editableObject);
    }

    public void EditSection(Section section)
    {
        SideMenu.Hide();
        Switch(WindowType.CreateSection);
        createSection.gameObject.SetActive(true);
        createSection.Alpha = 1f;
        createSection.UpdateContentObjectsWithSection(section);
    }

    private WindowController Switch(WindowType type)
    {
        if (type != CurrentWindowType)
        {
            CurrentWindow.DeactivateWindow();
        }
        SetCurrentWindow(type);
        return CurrentWindow;
    }

    private WindowController GetWindow(WindowType type)
    {
        switch (type)
        {
            case WindowType.CreateObject:
                return createObject;
            case WindowType.CreateSection:
                return createSection;
            case WindowType.Credits:
                return credits;
            case WindowType.Donate:
                return donate;
            // MainList, and any type not listed above, falls back to the main list.
            default:
                return mainList;
        }
    }
}
