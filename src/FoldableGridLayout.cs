/*
 * Stacks MainWindowContentButton children vertically and hides those excluded by the fold filter
 * or the search text. Every frame it rebuilds the visible list and repositions it. When the child
 * count changes, or a listed child has become inactive, it also schedules a resize at the end of
 * the frame. Widths are a percentage of this rect, and heights are doubled for open children that
 * can show a description. Filter changes are saved per section through AppController, and each
 * change forces a full update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FoldableGridLayout : MonoBehaviour
{
    /// <summary>
    /// True from the moment a resize is scheduled until UpdateSize has applied the sizes.
    /// </summary>
    public bool isDirty;

    [Header("Horizontal")]
    public bool adJustWidth;

    public float widthPercentage;

    public bool adJustHeight;

    public float heightSize;

    public bool IsUpdating;

    public bool hideFolded;

    public string searchWords;

    public Vector2 CellSize;

    private MainListController mainListController;

    private List<MainWindowContentButton> children;

    private RectTransform rectTransform;

    private int lastKnownChildrenCount;

    [Header("Vertical")]
    public float verticalSpacing = 1f;

    void Awake()
    {
        this.mainListController = GetComponentInParent<MainListController>();
        this.children = new List<MainWindowContentButton>();
        this.rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        // lastKnownChildrenCount is refreshed inside UpdateChildrenList, so a change in child
        // count triggers a resize only once.
        if (this.lastKnownChildrenCount != this.transform.childCount)
        {
            this.UpdateChildrenSize();
            this.UpdateChildrenPositions();
        }
        else
        {
            // If any child listed last time has been deactivated, a full resize and reposition
            // runs.
            this.CheckChildren();
            this.UpdateChildrenPositions();
        }
    }

    private void CheckChildren()
    {
        foreach (MainWindowContentButton childContent in this.children)
        {
            if (!childContent.gameObject.activeSelf)
            {
                this.ForceUpdate();
                break;
            }
        }
    }

    private void UpdateChildrenList()
    {
        children = new List<MainWindowContentButton>();
        // Every child is counted, hidden ones included, so the count can be compared with
        // transform.childCount.
        this.lastKnownChildrenCount = 0;

        for (int i = 0; i < transform.childCount; i++)
        {
            this.lastKnownChildrenCount++;
            MainWindowContentButton child = transform.GetChild(i).GetComponent<MainWindowContentButton>();
            // A child is hidden if the fold filter is on and it is closed, or if the search text
            // is not empty and its fields[1] value in lower case does not contain that text.
            // searchWords is already lowercased by SetFilterWords.
            if (((this.hideFolded && !child.isOpen) ||
                (this.searchWords != string.Empty && !child.currentObject.fields[1].Value.ToLower().Contains(this.searchWords))))
            {
                child.gameObject.SetActive(false);
            }
            else
            {
                children.Add(child);
                child.gameObject.SetActive(true);
            }
        }
    }

    private void UpdateChildrenSize()
    {
        this.UpdateChildrenList();
        this.isDirty = true;
        StartCoroutine(this.UpdateSize());
    }

    private IEnumerator UpdateSize()
    {
        // Sizes are computed at the end of the frame, after the rect's width has been laid out.
        yield return new WaitForEndOfFrame();

        // For a width of 600, widthPercentage 50 and heightSize 40, cells are 300 wide, and an
        // open child that can show its description is 80 high.
        this.CellSize = new Vector2(rectTransform.rect.width * (this.widthPercentage / 100f), this.heightSize);

        foreach (MainWindowContentButton child in children)
        {
            if (child == null)
                continue;

            if (this.adJustWidth || this.adJustHeight)
            {
                Vector2 newSize = child.rectTransform.sizeDelta;

                if (this.adJustWidth)
                {
                    newSize.x = this.CellSize.x;
                }

                if (this.adJustHeight)
                {
                    newSize.y = this.CellSize.y * ((child.isOpen && child.CanShowDescription()) ? 2 : 1);
                }

                child.SetSize(newSize);
            }
        }

        this.isDirty = false;
    }

    /// <summary>
    /// Updates the children objects position.
    /// </summary>
    private void UpdateChildrenPositions()
    {
        // Each visible child is placed at the running offset, which then drops by that child's
        // height minus verticalSpacing. Heights of 40 with spacing 1 give y values of 0, -39 and
        // -78.
        float verticalAux = 0;

        this.UpdateChildrenList();

        Vector2 auxChildPosition;


        foreach (MainWindowContentButton child in this.children)
        {
            auxChildPosition = child.rectTransform.localPosition;
            auxChildPosition.y = verticalAux;

            child.SetPosition(auxChildPosition);

            verticalAux -= child.rectTransform.sizeDelta.y - this.verticalSpacing;
        }
    }

    public void ForceUpdate()
    {
        this.UpdateChildrenSize();
        this.UpdateChildrenPositions();
    }

    public void ForceUpdateUI()
    {
        this.UpdateChildrenList();
        this.UpdateChildrenPositions();
    }

    public void StartUpdating()
    {
        this.IsUpdating = true;
    }

    public void StopUpdating()
    {
        this.IsUpdating = false;
    }

    public void ShowOnlyUnfolded(bool value)
    {
        this.hideFolded = value;
        AppController.SetFilterUnfold(mainListController.GetCurrentSection(), this.hideFolded);
        this.ForceUpdate();
    }

    public void SetFilterWords(string str)
    {
        // A null string is ignored, so the previous search text stays in effect.
        if (str == null)
            return;

        this.searchWords = str.ToLower();
        AppController.SetFilterSearchString(mainListController.GetCurrentSection(), this.searchWords);
        this.ForceUpdate();
    }

    public void SetFilterSettings(SectionSetting.FilterSettings filterSettings)
    {
        // Both filters are applied first, each forcing an update, and then the toggle and search
        // field are synced without applying the filters again here.
        ShowOnlyUnfolded(filterSettings.showOnlyUnfoded);
        SetFilterWords(filterSettings.searchString);

        mainListController.SetToggleStatus(filterSettings.showOnlyUnfoded);
        mainListController.SetSearchFieldString(filterSettings.searchString);
    }
}
