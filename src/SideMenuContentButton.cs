/*
 * Drives one collapsible side-menu entry for a Section: table sections open the main list on
 * click, while category sections fold and unfold a viewport of pooled child entries built from
 * their subcategories. Each entry's target height is its folded height plus, when open, the full
 * heights of its children; height changes animate in coroutines, and every change walks up through
 * nearestParent.UpdateSize so ancestors resize too. A delete mode, pushed down the tree by
 * SetDeleteStatus, slides out a mask holding delete and edit buttons for deletable sections.
 * StartInitialize must run before anything else; Awake, DoReset and DoActivate all call it, and it
 * only does work the first time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// StartInitialize fetches HideOnInvisible and uses it as its once-only guard, so the component has
/// to exist.
/// </summary>
[RequireComponent(typeof(HideOnInvisible))]
public class SideMenuContentButton : MonoBehaviour, IPoolable
{
    [SerializeField] public Text text;
    public Section currentSection
    {
        get { return _currentSection; }
        set { _currentSection = value; }
    }
    [SerializeField] public Image image;
    /// <summary>
    /// Pixels per second for the height animation; the separator line's percentage also moves at
    /// this rate.
    /// </summary>
    [SerializeField] public float unfoldSpeed = 1000;
    /// <summary>
    /// Alpha per second; since alpha runs 0 to 1, a value of 100 at 60 fps moves about 1.67 per
    /// frame and so completes in one frame.
    /// </summary>
    [SerializeField] public float visualfadeSpeed = 100;
    [SerializeField] public RectTransform maskContainer;
    [SerializeField] public Button deleteButton;
    [SerializeField] public Button editButton;
    /// <summary>
    /// Pixels per second at which Update widens or narrows the mask holding the delete and edit
    /// buttons.
    /// </summary>
    [SerializeField] public float maskSlideSpeed;
    [SerializeField] public CanvasGroup childrenViewport;
    [SerializeField] public PercentageSizeAdjuster horizontalSeparatorLine;
    /// <summary>
    /// Set by SetDeleteStatus, and only true for deletable sections; Update reads it every frame to
    /// slide the mask.
    /// </summary>
    [SerializeField] public bool isDeleteEnabled;
    [SerializeField] public Sprite tableIcon;
    [SerializeField] public Sprite categoryIcon;
    [SerializeField] public Image identifierIconLeft;
    [SerializeField] public Image identifierIconRight;

    /// <summary>
    /// Last height written by an animation step.
    /// </summary>
    private float currentSize;
    /// <summary>
    /// Target height from GetFullSize; open and resize coroutines read it every frame, so a new
    /// value redirects a running animation.
    /// </summary>
    private float destinationSize;
    private Image backgroundImage;
    /// <summary>
    /// Folded height, captured once in StartInitialize before any resizing.
    /// </summary>
    private float originalHeight;
    private HideOnInvisible hideOnInvisibleComponent;
    private RectTransform childrenViewportRectTransform;
    private RectTransform rectTransform;
    private Button thisButton;
    /// <summary>
    /// Full mask width, read before StartInitialize collapses the mask to 0.01.
    /// </summary>
    private float maskContainerOriginalSize;
    private CanvasGroup maskContainerAlphaGroup;
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Open only matters for categories; GetFullSize counts children only while it is true.
    /// </summary>
    private bool isOpen;
    private Section _currentSection;
    /// <summary>
    /// Makes PreInitialize take effect once per pooling cycle; DoReset clears it.
    /// </summary>
    private bool hasPreInitialized = false;
    private Vector2 maskSize;
    private Vector3 identifierRotation;
    /// <summary>
    /// While TurningOn or TurningOff, UpdateSize changes the target but starts no extra resize
    /// coroutine.
    /// </summary>
    private WindowStatus currentTransitionStatus;
    private Vector2 size;
    /// <summary>
    /// Only alpha is ever written, so RGB keeps its default zero and the background fades between
    /// transparent and opaque black.
    /// </summary>
    private Color transitionColor;
    /// <summary>
    /// Cached nearest ancestor entry, filled lazily by LoadParent and cleared in DoReset.
    /// </summary>
    private SideMenuContentButton nearestParent;
    private float fullSize;
    /// <summary>
    /// The delete mode requested by the parent, kept even when this section is not deletable so it
    /// can be passed to children created later.
    /// </summary>
    private bool isOnDeleteMode;
    /// <summary>
    /// Null until InitializeSubCategories first runs; after that it is only cleared, never nulled,
    /// so later builds take the reuse path.
    /// </summary>
    private List<SideMenuContentButton> childrenSectionButtons;
    private string[] sortedNames;

    private void Awake()
    {
        StartInitialize();
    }

    /// <summary>
    /// Safe to call repeatedly: once references are cached it returns at once, so listeners are
    /// added only once.
    /// </summary>
    private void StartInitialize()
    {
        if (hideOnInvisibleComponent != null)
            return;
        canvasGroup = GetComponent<CanvasGroup>();
        hideOnInvisibleComponent = GetComponent<HideOnInvisible>();
        rectTransform = GetComponent<RectTransform>();
        childrenViewportRectTransform = childrenViewport.GetComponent<RectTransform>();
        thisButton = GetComponent<Button>();
        deleteButton.onClick.AddListener(delegate { Delete(); });
        editButton.onClick.AddListener(delegate { Edit(); });
        maskContainerAlphaGroup = maskContainer.GetComponent<CanvasGroup>();
        maskContainerOriginalSize = maskContainer.sizeDelta.x;
        backgroundImage = GetComponent<Image>();
        originalHeight = rectTransform.rect.height;
        maskSize = maskContainer.sizeDelta;
        // The mask starts almost closed, hiding the delete and edit buttons until delete mode
        // widens it.
        maskSize.x = 0.01f;
        maskContainer.sizeDelta = maskSize;
    }

    /// <summary>
    /// Builds the section from its id and runs the full initialization, including children for
    /// categories.
    /// </summary>
    public virtual void Initialize(int sectionID)
    {
        this.currentSection = new Section(sectionID);

        FinishInitializing();
    }

    /// <summary>
    /// Used by a parent on pooled child entries: sets the section and visuals but builds no
    /// children; later calls are ignored until DoReset.
    /// </summary>
    public void PreInitialize(Section section)
    {
        if(hasPreInitialized)
            return;

        hasPreInitialized = true;

        currentSection = section;
        UpdateAssets();
    }
    
    /// <summary>
    /// Runs the full initialization for whatever section is already set.
    /// </summary>
    public void Initialize()
    {
        FinishInitializing();
    }

    public virtual void Initialize(Section section)
    {
        currentSection = section;

        FinishInitializing();
    }

    /// <summary>
    /// Stale viewport content goes first, then labels and icons; only categories get child entries,
    /// since tables have none.
    /// </summary>
    private void FinishInitializing()
    {
        ClearChildrenViewPort();
        UpdateAssets();

        if (!currentSection.IsTable())
        {
            InitializeSubCategories();
        }
    }

    /// <summary>
    /// Destroys every object under the viewport only while no tracked children exist; tracked
    /// pooled children are returned by DeinitializeSubCategories instead.
    /// </summary>
    private void ClearChildrenViewPort()
    {
        if (childrenSectionButtons == null || childrenSectionButtons.Count <= 0)
        {
            foreach (Transform t in childrenViewport.transform)
            {
                Destroy(t.gameObject);
            }
        }
    }

    /// <summary>
    /// Only deletable sections animate their mask. Example: original width 200, slide speed 500, 60
    /// fps gives about 8.3 per frame, fully open in about 24 frames.
    /// </summary>
    private void Update()
    {
        if(currentSection == null)
            return;

        if(!currentSection.IsDeletable)
            return;

        if (!isDeleteEnabled)
        {
            if (maskContainer.sizeDelta.x > 0)
            {
                maskSize = maskContainer.sizeDelta;
                maskSize.x = Mathf.MoveTowards(maskSize.x, 0, Time.deltaTime * maskSlideSpeed);
                maskContainer.sizeDelta = maskSize;
            }
            else
            {
                // Once the mask reaches zero width its alpha is reset, so the next slide-out
                // starts visible.
                maskContainerAlphaGroup.alpha = 1;
            }
        }

        else if (maskContainer.sizeDelta.x < maskContainerOriginalSize)
        {
            maskContainerAlphaGroup.alpha = 1;
            maskSize = maskContainer.sizeDelta;
            maskSize.x = Mathf.MoveTowards(maskSize.x, maskContainerOriginalSize, Time.deltaTime * maskSlideSpeed);
            maskContainer.sizeDelta = maskSize;
        }
    }

    /// <summary>
    /// Tables switch the main window to their list and close the menu; categories toggle open,
    /// fetch subcategories from the section when none are loaded, rebuild children and animate.
    /// </summary>
    public void Click()
    {
        if (currentSection.IsTable())
        {
            MainWindow.ChangeWindow(WindowType.MainList, currentSection.Id);
            SideMenu.UpdateSelectorsHighlights();
            SideMenu.Hide();
        }
        else
        {
            isOpen = !isOpen;
            
            if(currentSection.SubCategories == null || currentSection.SubCategories.Count <= 0)
                currentSection.Update();
            
            InitializeSubCategories();
            StartVisualTransition();
        }
    }

    /// <summary>
    /// All coroutines stop first so open, close and resize animations never write the height at the
    /// same time.
    /// </summary>
    private void StartVisualTransition()
    {
        StopAllCoroutines();

        // Opening turns the left icon to -90 and the right to 90 degrees about z; closing returns
        // both to 0.
        identifierRotation = Vector2.zero;
        identifierRotation.z = isOpen ? -90 : 0;

        identifierIconLeft.transform.rotation = Quaternion.Euler(identifierRotation);
        identifierRotation.z = isOpen ? 90 : 0;
        identifierIconRight.transform.rotation = Quaternion.Euler(identifierRotation);

        if (isOpen)
        {
            StartCoroutine(OpenWindow());
        }
        else
        {
            StartCoroutine(CloseWindow());
        }
    }

    /// <summary>
    /// Grows to destinationSize while fading in the background and children and widening the
    /// separator to 80. The loop can end on exact equality because MoveTowards lands exactly on its
    /// target.
    /// </summary>
    private IEnumerator OpenWindow()
    {
        currentTransitionStatus = WindowStatus.TurningOn;
        UpdateSize();

        while (rectTransform.rect.height != destinationSize)
        {
            size.x = rectTransform.rect.width;
            currentSize = Mathf.MoveTowards(rectTransform.rect.height, destinationSize, unfoldSpeed * Time.deltaTime);
            size.y = currentSize;
            rectTransform.sizeDelta = size;
            transitionColor.a = Mathf.MoveTowards(transitionColor.a, 1, visualfadeSpeed * Time.deltaTime);
            childrenViewport.alpha = transitionColor.a;
            backgroundImage.color = transitionColor;
            horizontalSeparatorLine.percentageX = Mathf.MoveTowards(horizontalSeparatorLine.percentageX, 80, unfoldSpeed * Time.deltaTime);

            // Each step tells the parent, which recomputes its own target from this entry's
            // children, and so on up the tree.
            WarnParentOfSize();

            yield return null;
        }
        // The height can arrive before alpha or the separator, so their final values are set
        // directly.
        transitionColor.a = 1;
        childrenViewport.alpha = 1;
        backgroundImage.color = transitionColor;
        horizontalSeparatorLine.percentageX = 80;
        currentTransitionStatus = WindowStatus.OnScreen;

        // Children only take input once fully open.
        childrenViewport.interactable = true;
        childrenViewport.blocksRaycasts = true;
    }

    /// <summary>
    /// Input on children is cut first so nothing is clicked while folding. With isOpen false,
    /// UpdateSize sets the target to originalHeight.
    /// </summary>
    private IEnumerator CloseWindow()
    {
        currentTransitionStatus = WindowStatus.TurningOff;
        childrenViewport.interactable = false;
        childrenViewport.blocksRaycasts = false;
        UpdateSize();

        while (rectTransform.rect.height != originalHeight)
        {
            size.x = rectTransform.rect.width;
            currentSize = Mathf.MoveTowards(rectTransform.rect.height, originalHeight, unfoldSpeed * Time.deltaTime);
            size.y = currentSize;
            rectTransform.sizeDelta = size;
            transitionColor.a = Mathf.MoveTowards(transitionColor.a, 0, visualfadeSpeed * Time.deltaTime);
            childrenViewport.alpha = transitionColor.a;
            backgroundImage.color = transitionColor;
            horizontalSeparatorLine.percentageX = Mathf.MoveTowards(horizontalSeparatorLine.percentageX, 0, unfoldSpeed * Time.deltaTime);

            WarnParentOfSize();

            yield return null;
        }

        transitionColor.a = 0;
        childrenViewport.alpha = 0;
        backgroundImage.color = transitionColor;
        horizontalSeparatorLine.percentageX = 0;
        
        // Children go back to the pool only after the fold ends, so they stay visible while it
        // shrinks.
        DeinitializeSubCategories();

        currentTransitionStatus = WindowStatus.Hidden;
    }

    /// <summary>
    /// Runs on the parent: drops the deleted child and recomputes height, which also propagates
    /// further up.
    /// </summary>
    private void WarnParentOfDeletion(SideMenuContentButton child)
    {
        childrenSectionButtons.RemoveAll( a=> a == child);

        UpdateSize();
    }

    private void WarnParentOfDeletion()
    {
        LoadParent();

        if (nearestParent != null && nearestParent != this)
        {
            nearestParent.WarnParentOfDeletion(this);
        }
    }

    private void WarnParentOfSize()
    {
        LoadParent();

        if (nearestParent != null && nearestParent != this)
        {
            nearestParent.UpdateSize();
        }
    }

    /// <summary>
    /// GetComponentsInParent includes this object, so it is removed and the first remaining match,
    /// the closest ancestor, is kept. With no ancestor the search repeats on every call.
    /// </summary>
    private void LoadParent()
    {
        if (nearestParent == null)
        {
            var parents = GetComponentsInParent<SideMenuContentButton>().ToList();
            parents.RemoveAll(a => a == this);
            
            if (parents.Count > 0)
            {
                nearestParent = parents[0];
            }
        }
    }

    /// <summary>
    /// Recomputes the target height and, outside an open or close animation, starts a resize toward
    /// it; the parent is always told, so one call climbs to the root entry.
    /// </summary>
    public void UpdateSize()
    {
        fullSize = GetFullSize();
        if (fullSize != destinationSize)
        {
            destinationSize = fullSize;
            if (currentTransitionStatus == WindowStatus.Hidden || currentTransitionStatus == WindowStatus.OnScreen)
            {
                StartCoroutine(UpdateContainerSize());
            }
        }

        LoadParent();

        if (nearestParent != null && nearestParent != this)
        {
            nearestParent.UpdateSize();
        }
    }

    /// <summary>
    /// Moves height toward destinationSize each frame, telling the parent each step so ancestors
    /// follow.
    /// </summary>
    private IEnumerator UpdateContainerSize()
    {
        while (rectTransform.rect.height != destinationSize)
        {
            size.x = rectTransform.rect.width;
            currentSize = Mathf.MoveTowards(rectTransform.rect.height, destinationSize, unfoldSpeed * Time.deltaTime);
            size.y = currentSize;
            rectTransform.sizeDelta = size;
            
            WarnParentOfSize();

            yield return null;
        }
    }

    /// <summary>
    /// Recursive height: 80-high entries, open with two folded children, give 240; if one child is
    /// open with three folded children, it is 320 and this entry is 480.
    /// </summary>
    public float GetFullSize()
    {
        float size = originalHeight;
        
        if (!isOpen || childrenSectionButtons == null || childrenSectionButtons.Count <= 0)
            return size;

        foreach (var section in childrenSectionButtons)
        {
            size += section.GetFullSize();
        }

        return size;
    }

    /// <summary>
    /// The button is made non-interactable while delete is shown. Children receive the requested
    /// flag, not this entry's effective one, so deletable descendants of an undeletable section
    /// still enter delete mode.
    /// </summary>
    public void SetDeleteStatus(bool enabled)
    {
        isOnDeleteMode = enabled;
        
        if (currentSection.IsDeletable)
        {
            isDeleteEnabled = enabled;
        }
        else
        {
            isDeleteEnabled = false;
        }

        if (isDeleteEnabled)
        {
            if (thisButton != null)
            {
                thisButton.interactable = false;
            }
            else
            {
                Debug.Log(GetInstanceID());
            }
        }
        else
        {
            if (thisButton != null)
            {
                thisButton.interactable = true;
            }
            else
            {
                Debug.Log(GetInstanceID());
            }
        }

        if (childrenSectionButtons != null)
        {
            foreach (var sectionButton in childrenSectionButtons)
            {
                sectionButton.SetDeleteStatus(enabled);
            }
        }
    }

    /// <summary>
    /// The popup calls DoDelete only through its confirmation callback.
    /// </summary>
    public void Delete()
    {
        PopUpController.Show("Alerta!",
            "Tem CERTEZA que deseja apagar a seção '" + currentSection.Name +
            "'? TODAS as entradas desta seção serão apagadas e não poderão ser recuperadas.", "Não", null, "Sim",
            DoDelete);
    }

    /// <summary>
    /// Hands this section to the main window's editor.
    /// </summary>
    public void Edit()
    {
        MainWindow.Instance.EditSection(currentSection);
    }

    /// <summary>
    /// Drops the section's table, with quotes in the name doubled, then its subtitle and section
    /// rows; each step logs and continues on failure.
    /// </summary>
    void DoDelete()
    {
        //delete section from database section
        try
        {
            Connection.ExecuteQuery("drop table '" + (currentSection.Name ?? string.Empty).Replace("'", "''") + "'");
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        try
        {
            Connection.ExecuteQuery("delete from subtitlesSection where idSection = " + currentSection.Id);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        try
        {
            Connection.ExecuteQuery("delete from section where id = " + currentSection.Id);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }


        // Unity destroys the object after the current frame, so the code below still runs on this
        // entry.
        Destroy(this.gameObject);

        // If the list shows the deleted section it is refreshed, with the header when it is the
        // current window.
        MainListController mainList = MainWindow.Instance.mainList;
        // Reads currentSection from the entry being destroyed, which is still valid here.
        if (mainList.GetCurrentSection().Id == currentSection.Id)
        {
            if (MainWindow.Instance.CurrentWindow == mainList)
            {
                MainWindow.RefreshWindow();
            }
            else
            {
                mainList.RefreshContentObjects();
            }
        }

        // The parent removes this entry from its list and shrinks.
        WarnParentOfDeletion();
    }

    /// <summary>
    /// Sets the label and object name from the section and picks the icon by type. A table shown in
    /// the main list is highlighted white and its parent opened so it is visible.
    /// </summary>
    void UpdateAssets(Sprite sprite = null)
    {
        var sectionName = currentSection.Name;
        text.text = sectionName;

        name = sectionName;
        
        if (!currentSection.IsTable())
        {
            identifierIconLeft.sprite = categoryIcon;
            identifierIconRight.sprite = categoryIcon;
        }
        else
        {
            identifierIconLeft.sprite = tableIcon;
            identifierIconRight.sprite = tableIcon;

            if (MainWindow.Instance.CurrentWindowType == WindowType.MainList &&
                ((MainListController)MainWindow.Instance.CurrentWindow).GetCurrentSection().Id ==
                currentSection.Id)
            {
                backgroundImage.color = Color.white;

                LoadParent();
                if (nearestParent != null)
                {
                    nearestParent.isOpen = true;
                    nearestParent.StartVisualTransition();
                }
            }
            else
            {
                backgroundImage.color = Color.clear;
            }
        }
    }

    /// <summary>
    /// Same highlight rule as UpdateAssets, but a parent is only opened if it is closed; the call
    /// recurses through all children.
    /// </summary>
    public void UpdateHighlights()
    {
        if (currentSection.IsTable())
        {
            if (MainWindow.Instance.CurrentWindowType == WindowType.MainList &&
                ((MainListController)MainWindow.Instance.CurrentWindow).GetCurrentSection().Id ==
                currentSection.Id)
            {
                backgroundImage.color = Color.white;

                LoadParent();
                if (nearestParent != null && !nearestParent.isOpen)
                {
                    nearestParent.isOpen = true;
                    nearestParent.StartVisualTransition();
                }
            }
            else
            {
                backgroundImage.color = Color.clear;
            }
        }

        if (childrenSectionButtons != null)
        {
            foreach (var sectionButton in childrenSectionButtons)
            {
                sectionButton.UpdateHighlights();
            }
        }
    }

    /// <summary>
    /// Returns every child to the pool but keeps the emptied list, so the next build reuses it.
    /// </summary>
    private void DeinitializeSubCategories()
    {
        if(childrenSectionButtons == null)
            return;
        
        foreach (var child in childrenSectionButtons)
        {
            PoolingController.PoolObject(child.gameObject);
        }
        childrenSectionButtons.Clear();
    }

    /// <summary>
    /// Sections with an id of zero or below are refused. The first build creates one pooled child
    /// per subcategory under the viewport; later builds reuse existing children and pool or create
    /// the difference.
    /// </summary>
    private void InitializeSubCategories()
    {
        if (this.currentSection == null || this.currentSection.Id <= 0)
        {
            Debug.LogError("Initialized without section.");
            return;
        }
        
        SideMenuContentButton sectionButton;
        
        if (childrenSectionButtons == null)
        {
            childrenSectionButtons = new List<SideMenuContentButton>();
            foreach (var subSection in this.currentSection.SubCategories)
            {
                sectionButton = PoolingController.RequestObject<SideMenuContentButton>(childrenViewport.transform);
                sectionButton.name = subSection.Name;
                sectionButton.PreInitialize(subSection);
                sectionButton.SetDeleteStatus(isOnDeleteMode);

                childrenSectionButtons.Add(sectionButton);
            }
        }
        else
        {
            if (currentSection.SubCategories.Count < childrenSectionButtons.Count)
            {
                // Example: 5 buttons, 3 subcategories: buttons 3 and 4 are pooled, then
                // RemoveRange(3, 2) drops them from the list.
                for (var i = currentSection.SubCategories.Count; i < childrenSectionButtons.Count; i++)
                {
                    PoolingController.PoolObject(childrenSectionButtons[i].gameObject);
                }

                childrenSectionButtons.RemoveRange(currentSection.SubCategories.Count,
                    childrenSectionButtons.Count - currentSection.SubCategories.Count);

                for (var i = 0; i < currentSection.SubCategories.Count; i++)
                {
                    childrenSectionButtons[i].PreInitialize(currentSection.SubCategories[i]);
                    childrenSectionButtons[i].SetDeleteStatus(isOnDeleteMode);
                    childrenSectionButtons[i].name = currentSection.SubCategories[i].Name;
                }
            }
            else
            {
                for (var i = 0; i < childrenSectionButtons.Count; i++)
                {
                    childrenSectionButtons[i].PreInitialize(currentSection.SubCategories[i]);
                    childrenSectionButtons[i].SetDeleteStatus(isOnDeleteMode);
                    childrenSectionButtons[i].name = currentSection.SubCategories[i].Name;
                }

                // After this, the section's SubCategories list holds only the subcategories beyond
                // the reused buttons, and the loop below creates entries for them.
                currentSection.SubCategories.RemoveRange(0, childrenSectionButtons.Count);

                foreach (var subSection in currentSection.SubCategories)
                {
                    sectionButton = PoolingController.RequestObject<SideMenuContentButton>(childrenViewport.transform);
                    sectionButton.name = subSection.Name;
                    sectionButton.PreInitialize(subSection);
                    sectionButton.SetDeleteStatus(isOnDeleteMode);

                    childrenSectionButtons.Add(sectionButton);
                }
            }
        }

        // An entry with children keeps HideOnInvisible off and is made fully visible; a childless
        // one lets the component hide it again.
        if (childrenSectionButtons.Count > 0)
        {
            hideOnInvisibleComponent.enabled = false;
            canvasGroup.alpha = 1;
        }
        else
        {
            hideOnInvisibleComponent.enabled = true;
        }

        // Only an open entry's height depends on its children, so the size is recomputed only
        // then.
        if (isOpen)
            UpdateSize();

        OrderAlphabetically();
    }

    
    /// <summary>
    /// Sorts child names with NaturalComparer ascending, then moves each matching button to that
    /// sibling index in the viewport. With duplicate names, only the first matching button is
    /// moved; the others keep their sibling index.
    /// </summary>
    public void OrderAlphabetically()
    {
        sortedNames = new string[childrenSectionButtons.Count];
        int i = 0;
        foreach (var section in this.childrenSectionButtons)
        {
            sortedNames[i] = section.currentSection.Name;
            i++;
        }

        Array.Sort(sortedNames, new NaturalComparer(NaturalComparerOptions.None, NaturalComparerDirection.Ascending));

        List<string> used = new List<string>();
        for (int j = 0; j < sortedNames.Length; ++j)
        {
            var sectionButton = childrenSectionButtons.Find(a => a.currentSection.Name == sortedNames[j] && !used.Contains(a.currentSection.Name));
            
            if (sectionButton != null)
            {
                sectionButton.transform.SetSiblingIndex(j);
                used.Add(sectionButton.currentSection.Name);
            }
        }
    }

    /// <summary>
    /// Pool reset: references are ensured first, and children are pooled while currentSection is
    /// still set, since the table check needs it.
    /// </summary>
    public void DoReset()
    {
        StartInitialize();
        ClearChildrenViewPort();
        if (!currentSection.IsTable())
        {
            DeinitializeSubCategories();
        }

        currentSection = null;
        // A reused entry may sit under another parent, so the cached one is dropped, and it starts
        // folded at its own height, unhighlighted.
        nearestParent = null;
        isOpen = false;
        currentTransitionStatus = WindowStatus.Hidden;
        rectTransform.sizeDelta = new Vector2(rectTransform.rect.width, originalHeight);
        horizontalSeparatorLine.percentageX = 0;
        backgroundImage.color = Color.clear;
        hideOnInvisibleComponent.enabled = false;
        this.hasPreInitialized = false;
    }

    /// <summary>
    /// Pool activation: references are ensured and HideOnInvisible turned back on, since DoReset
    /// left it off.
    /// </summary>
    public void DoActivate()
    {
        StartInitialize();
        hideOnInvisibleComponent.enabled = true;
    }
}
