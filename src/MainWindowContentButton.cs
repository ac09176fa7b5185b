/*
 * Shows one list row for a database object: its main fields become column texts, and tapping the
 * row unfolds a description area below them. Initialize(obj) fills the column lists from
 * obj.fields, reuses or pools ContentTextScript instances, and sets the colours; UpdateUI then
 * places each text at its tab column at the end of the frame. Each frame, Update slides the
 * delete/edit mask and, when a description exists, eases the row height between originalSize and
 * maximumSize while FoldableGridLayout is told to keep relaying out. The field order matters: the
 * first field must parse as an int, the second-last holds the description, and the last is "1" for
 * deletable rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MainWindowContentButton : MonoBehaviour, IPoolable
{
    public Image FoldedArrow;

    public Color selectedBackgroundColor;
    public Color selectedTextColor;
    public ContentTextScript ContentText;

    public RectTransform primaryInfoContainer;
    public InfoContainer hiddenInfoContainer;

    /// <summary>
    /// Target of the fold animation: Update moves the height toward maximumSize while true and
    /// toward originalSize while false.
    /// </summary>
    public bool isOpen;

    public CustomObject currentObject;

    public Image Separator;
    public Image TopSeparator;
    
    [Header("Delete Mask")]
    public RectTransform maskContainer;
    public Button deleteButton;
    public Button editButton;
    /// <summary>
    /// Width units per second for the mask slide in UpdateMaskStatus.
    /// </summary>
    public float maskSlideSpeed;
    /// <summary>
    /// Set only through ShowEditInterface; while false the mask shrinks to zero width.
    /// </summary>
    public bool isDeleteEnabled;
    /// <summary>
    /// Width read from the layout before InitiateMaskContainer collapses the mask; it is the width
    /// the mask opens to for a deletable row.
    /// </summary>
    private float maskContainerOriginalSize;
    private CanvasGroup maskContainerAlphaGroup;
    /// <summary>
    /// Comes from the last field being "1"; only deletable rows slide the mask open.
    /// </summary>
    public bool isDeletable;

    /// <summary>
    /// Height units per second for the fold; the arrow scale moves at one fifteenth of this.
    /// </summary>
    public float unfoldSpeed = 5;

    /// <summary>
    /// While true, Click does nothing, so this row cannot be folded.
    /// </summary>
    private bool isLastRow;

    private HideOnInvisible hideOnInvisibleComponent;

    /// <summary>
    /// The arrow's scale when open (mirrored on x); Vector3.one is its folded scale.
    /// </summary>
    Vector3 inverted = new Vector3(-1, 1, 1);

    [HideInInspector]
    public RectTransform rectTransform;

    //MainListController componentes
    private Image primaryInfoContainerImage;
    private MainListController mainListController;

    private RectTransform hiddenInfoContainerRect;

    //Local variables
    private bool isUpdating;
    /// <summary>
    /// Folded and unfolded heights; Initialize adds the primary container's size to get
    /// maximumSize, and SetSize later replaces both.
    /// </summary>
    private Vector2 originalSize;
    private Vector2 maximumSize;
    private List<ContentTextScript> contentText;
    private FoldableGridLayout foldableGridLayout;
    private Vector2 auxSize;

    public List<Field> mainColumns;
    public List<Field> allColumns;

    [HideInInspector]
    public Color originalTextColor;

    private void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        // hideOnInvisibleComponent is assigned only below, so the repeated calls from Awake,
        // Initialize(obj), DoReset and DoActivate run this setup once and add the button listeners
        // once.
        if(hideOnInvisibleComponent != null) {
            return;
        }
        
        hideOnInvisibleComponent = GetComponent<HideOnInvisible>();
        rectTransform = GetComponent<RectTransform>();
        foldableGridLayout = GetComponentInParent<FoldableGridLayout>();

        hiddenInfoContainerRect = hiddenInfoContainer.GetComponent<RectTransform>();
        primaryInfoContainerImage = primaryInfoContainer.GetComponent<Image>();
        
        originalSize = rectTransform.sizeDelta;
        maximumSize = originalSize + primaryInfoContainer.GetComponent<RectTransform>().sizeDelta;
        InitiateMaskContainer();
    }

    public void SetFirstLine(bool status)
    {
        if(status) {
                TopSeparator.gameObject.SetActive(true);
        } else {
            TopSeparator.gameObject.SetActive(false);
        }
    }
    
    void Update()
    {
        UpdateMaskStatus();

        // The fold animation needs a description, but the mask animation above runs for every row.
        if(!CanShowDescription()) {
            return;
        }
        if (isUpdating) {
            if (isOpen) {
                hiddenInfoContainer.Show();
                
                auxSize = rectTransform.sizeDelta;
                // MoveTowards never overshoots, so the equality check below is eventually met;
                // with unfoldSpeed 5 and a 0.02 s frame the height grows 0.1 per frame.
                auxSize.y = Mathf.MoveTowards(auxSize.y, maximumSize.y, Time.deltaTime * unfoldSpeed);

                FoldedArrow.transform.localScale = Vector3.MoveTowards(FoldedArrow.transform.localScale, inverted, Time.deltaTime * unfoldSpeed / 15);

                rectTransform.sizeDelta = auxSize;

                if (rectTransform.sizeDelta.y == maximumSize.y) {
                    // Once the target is reached the grid stops relayout; while moving,
                    // StartUpdating is called every frame.
                    foldableGridLayout.StopUpdating();
                    isUpdating = false;
                } else {

                    // Fades the description in at 15 alpha units per second during the unfold.
                    hiddenInfoContainer.canvasGroup.alpha += 15 * Time.deltaTime;
                    foldableGridLayout.StartUpdating();
                }
            }
            else {
                auxSize = rectTransform.sizeDelta;
                auxSize.y = Mathf.MoveTowards(auxSize.y, originalSize.y, Time.deltaTime * unfoldSpeed);

                FoldedArrow.transform.localScale = Vector3.MoveTowards(FoldedArrow.transform.localScale, Vector3.one, Time.deltaTime * unfoldSpeed / 15);

                rectTransform.sizeDelta = auxSize;

                if (rectTransform.sizeDelta.y == originalSize.y) {
                    foldableGridLayout.StopUpdating();
                    // Hidden only after the height is fully back, so the content stays visible
                    // while collapsing.
                    hiddenInfoContainer.Hide();
                    isUpdating = false;                }
                else {

                    hiddenInfoContainer.canvasGroup.alpha -= 15 * Time.deltaTime;
                    foldableGridLayout.StartUpdating();
                }
            }
        }
    }

    private void UpdateMaskStatus()
    {
        if(!isDeleteEnabled) {
            // Shrinks to exactly 0 and then restores alpha; a non-deletable row with editing on
            // takes neither branch and keeps its mask as it is.
            if(maskContainer.sizeDelta.x > 0) {
                maskSize = maskContainer.sizeDelta;
                maskSize.x = Mathf.MoveTowards(maskSize.x, 0, Time.deltaTime * maskSlideSpeed);
                maskContainer.sizeDelta = maskSize;
            } else {
                maskContainerAlphaGroup.alpha = 1;
            }
        } else if(isDeletable) {
             if(maskContainer.sizeDelta.x < maskContainerOriginalSize) {
                maskContainerAlphaGroup.alpha = 1;

                maskSize = maskContainer.sizeDelta;
                maskSize.x = Mathf.MoveTowards(maskSize.x, maskContainerOriginalSize, Time.deltaTime * maskSlideSpeed);
                maskContainer.sizeDelta = maskSize;
            }
        }
    }

    public virtual void Initialize(CustomObject obj)
    {
        Initialize();

        TopSeparator.gameObject.SetActive(false);
        mainListController = GetComponentInParent<MainListController>();
        currentObject = obj;

        ShowEditInterface(false);

        SetMainTextColor(originalTextColor);
        hiddenInfoContainer.Hide();
        SetBackgroundColor(mainListController.RequestColor(this));
        Separator.color = selectedBackgroundColor;

        if (contentText != null) {
            foreach (ContentTextScript t in contentText) {
                t.SetIsUnfolded(false);
            }
        }

        // Throws on an object with no fields, since Count - 1 is then -1.
        SetDeletableStatus(obj.fields[obj.fields.Count - 1].Value == "1");

        if (mainColumns == null) {
            mainColumns = new List<Field>();
        }

        if (allColumns == null) {
            allColumns = new List<Field>();
        }

        // The lists survive pooling, so they are emptied before this object's fields are added.
        mainColumns.Clear();
        allColumns.Clear();

        for (int i = 0; i < obj.fields.Count; i++) {
            if (obj.fields[i].IsMain) {
                mainColumns.Add(obj.fields[i]);
            }
            allColumns.Add(obj.fields[i]);
        }

        isOpen = false;

        // Reuses existing texts: with 5 texts and 3 main columns, texts 3 and 4 are pooled and
        // removed, and 0–2 are re-initialized; with 2 texts and 4 columns, 0–1 are re-initialized
        // and two are requested.
        if (contentText == null || contentText.Count <= 0) {
            contentText = new List<ContentTextScript>();

            foreach (Field f in mainColumns) {
                ContentTextScript g = PoolingController.RequestObject<ContentTextScript>(primaryInfoContainer.transform);
                g.Initialize(f.Value);
                contentText.Add(g);
            }
        }
        else {
            if(mainColumns.Count < contentText.Count) {
                for(int i = mainColumns.Count; i < contentText.Count; i++) {
                    PoolingController.PoolObject(contentText[i].gameObject);
                }
                contentText.RemoveRange(mainColumns.Count, contentText.Count - mainColumns.Count);

                for(int i = 0; i < mainColumns.Count; i++) {
                    contentText[i].Initialize(mainColumns[i].Value);
                }
            } else { 
                for (int i = 0; i < contentText.Count; i++) {
                    contentText[i].Initialize(mainColumns[i].Value);
                }

                for(int i = contentText.Count; i < mainColumns.Count; i++) {
                    ContentTextScript g = PoolingController.RequestObject<ContentTextScript>(primaryInfoContainer.transform);
                    g.Initialize(mainColumns[i].Value);
                    contentText.Add(g);
                }
            }
        }

        // When a description is shown, this parses fields[0] as an int and throws if it is not
        // one.
        UpdateBasedOnDescription();
        UpdateUI();
    }

    private void UpdateBasedOnDescription()
    {
        if (CanShowDescription()) {
            hiddenInfoContainer.Initialize(currentObject.database, int.Parse(currentObject.fields[0].Value));
            FoldedArrow.gameObject.SetActive(true);
        }
        else {
            FoldedArrow.gameObject.SetActive(false);
        }
    }

    public void UpdateUI()
    {
        if (gameObject.activeSelf) {
            // StartCoroutine cannot run on an inactive object, so the layout update is skipped
            // there.
            StartCoroutine(_UpdateUI());
        }
    }

    private IEnumerator _UpdateUI()
    {
        yield return new WaitForEndOfFrame();
        // Text i takes the size and x position of tab column i, so the text order must match
        // mainColumns.
        for (int i = 0; i < contentText.Count; i++) {
            contentText[i].SetSize(TabsManager.GetColumnSize(i));
            contentText[i].SetHorizontalPosition(TabsManager.GetColumnHorizontalPosition(i));
        }

        hideOnInvisibleComponent.CheckVisibility();
    }

    public void Click()
    {
        if (isLastRow) {
            return;
        }
        foldableGridLayout.StartUpdating();
        isUpdating = true;
        // Flipping isOpen with isUpdating set hands the height animation over to Update.
        isOpen = !isOpen;

        if (isOpen) {
            SetBackgroundColor(selectedBackgroundColor);
            SetMainTextColor(selectedTextColor);

            if (!CanShowDescription()) {
                Separator.color = selectedTextColor;
            }
            
            foreach (ContentTextScript t in contentText) { 
                t.SetIsUnfolded(true);
			}
        }
        else {
            SetBackgroundColor(mainListController.RequestColor(this));

            SetMainTextColor(originalTextColor);
            Separator.color = selectedBackgroundColor;

            foreach (ContentTextScript t in contentText) {
                t.SetIsUnfolded(false);
            }
        }

        // Saves the fold state for this section and object Id.
        AppController.SetItemFoldStatus(mainListController.GetCurrentSection(), currentObject.Id, isOpen);

        // Initializes the hidden container only if that was not already done during Initialize.
        if(!hiddenInfoContainer.IsInitialized && CanShowDescription()) {
            hiddenInfoContainer.Initialize(currentObject.database, int.Parse(currentObject.fields[0].Value));
        }
    }

    public void SetPosition(Vector3 newPosition)
    {
        rectTransform.transform.localPosition = newPosition;
    }

    public void SetSize(Vector2 newSize)
    {
        rectTransform.sizeDelta = newSize;

        // An open row with a description splits the height between the two containers: newSize
        // (400,120) gives both containers 400x60, the primary at y -30 and the hidden one at +30,
        // originalSize (400,60) and maximumSize (400,120).
        if (isOpen && CanShowDescription()) {
            newSize.y /= 2;
        }
        primaryInfoContainer.sizeDelta = newSize;
        hiddenInfoContainerRect.sizeDelta = newSize;

        // Only x and y of the Vector3 position are kept; both are then replaced to centre the
        // container in its half.
        auxSize = primaryInfoContainer.localPosition;
        auxSize.y = -newSize.y / 2;
        auxSize.x = newSize.x / 2;

        primaryInfoContainer.anchoredPosition = auxSize;
        auxSize = hiddenInfoContainerRect.localPosition;
        auxSize.y = newSize.y / 2;
        auxSize.x = newSize.x / 2;
        hiddenInfoContainerRect.anchoredPosition = auxSize;

        originalSize = newSize;
        maximumSize = newSize;
        maximumSize.y += newSize.y;

        UpdateUI();
    }

    public void SetBackgroundColor(Color color)
    {
        primaryInfoContainerImage.color = color;
    }

    public void SetMainTextColor(Color color)
    {
        Text[] t = primaryInfoContainer.GetComponentsInChildren<Text>();

        for (int i = 0; i < t.Length; i++) {
            t[i].color = color;
        }
    }

    public void SetSecondaryTextColor(Color color)
    {
        if (CanShowDescription()) {
            Text[] t = hiddenInfoContainer.GetComponentsInChildren<Text>();

            for (int i = 0; i < t.Length; i++) {
                t[i].color = color;
            }
        }
    }

    /// <summary>
    /// Unlike Click, this sets the open state at once: it neither sets isUpdating nor animates the
    /// arrow or the height.
    /// </summary>
    public void Open()
    {
        isOpen = true;
        SetBackgroundColor(selectedBackgroundColor);
        SetMainTextColor(selectedTextColor);
        foreach (ContentTextScript t in contentText) {
            t.SetIsUnfolded(true);
        }



        AppController.SetItemFoldStatus(mainListController.GetCurrentSection(), currentObject.Id, isOpen);


        if (CanShowDescription()) {
            FoldedArrow.gameObject.SetActive(true);
            FoldedArrow.transform.localScale = inverted;
            if (!hiddenInfoContainer.IsInitialized) {
                hiddenInfoContainer.Initialize(currentObject.database, int.Parse(currentObject.fields[0].Value));
            }
            hiddenInfoContainer.Show();
        }
    }

    public bool CanShowDescription()
    {
        // The second-last field is the description; "-" or blank text counts as none. The object
        // needs at least two fields.
        return (currentObject.fields[currentObject.fields.Count - 2].Value.Trim() != "-") && currentObject.fields[currentObject.fields.Count - 2].Value.Trim() != string.Empty;
    }

    private void InitiateMaskContainer()
    {
        maskContainerAlphaGroup = maskContainer.GetComponent<CanvasGroup>();
        maskContainerOriginalSize = maskContainer.sizeDelta.x;

        maskSize = maskContainer.sizeDelta;
        // Just above zero, so with editing off the first UpdateMaskStatus takes the shrinking
        // branch and ends at exactly 0.
        maskSize.x = 0.01f;
        maskContainer.sizeDelta = maskSize;

        deleteButton.onClick.AddListener(() => { Delete(); });
        editButton.onClick.AddListener(() => { Edit(); });
    }

    private void Delete()
    {
        // The row is removed only if the "Sim" button is chosen, which runs DoDelete.
        PopUpController.Show("Alerta!", "Você deseja realmente apagar o item '" + currentObject.Name + "'? Não será possível recuperá-lo novamente.", "Sim", DoDelete, "Não", null);
    }

    private void DoDelete()
    {
        // Single quotes in the section name and the Id are doubled before being placed in the
        // query; the window is then rebuilt from the database.
        Connection.ExecuteQuery("delete from '" + mainListController.GetCurrentSection().Name.Replace("'", "''") + "' where id = '" + currentObject.Id.ToString().Replace("'", "''") + "'");

        MainWindow.RefreshWindow();
    }


    private void Edit()
    {
        MainWindow.Instance.EditObject(currentObject);
    }

    private void SetDeletableStatus(bool deletable)
    {
        isDeletable = deletable;
    }

    public void ShowEditInterface(bool enabled)
    {
        isDeleteEnabled = enabled;
        maximumSize.x = rectTransform.rect.width * 0.25f;
    }
    private Vector2 maskSize;

    public void DoReset()
    {
        // Called first so the cached components exist even if the row is reset before Awake has
        // run.
        Initialize();
        TopSeparator.gameObject.SetActive(false);
        currentObject = null;

        ShowEditInterface(false);

        // Clear colours hide the row while it sits in the pool.
        SetMainTextColor(Color.clear);
        hiddenInfoContainer.Hide();
        SetBackgroundColor(Color.clear);

        if (contentText != null) {
            foreach(ContentTextScript t in contentText) {
                PoolingController.PoolObject(t.gameObject);
            }
            // The pooled texts may go to another row, so this row no longer holds them.
            contentText.Clear();
        }

        SetDeletableStatus(false);

        if (mainColumns != null) {
            mainColumns.Clear();
        }

        if (allColumns != null) {
            allColumns.Clear();
        }
        isOpen = false;

        // Visibility checks stay off while pooled; DoActivate turns them back on.
        hideOnInvisibleComponent.enabled = false;
        Separator.color = selectedBackgroundColor;
    }

    public void DoActivate()
    {
        Initialize();
        hideOnInvisibleComponent.enabled = true;
        Separator.color = selectedBackgroundColor;
    }

    public void SetLastFixedRow(bool status)
    {
        isLastRow = status;
    }
}
