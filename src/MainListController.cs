using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The list of the open table section: one pooled row per record, under the column tabs, with
/// the "only unfolded" toggle and the search field that filter it.
/// </summary>
public class MainListController : WindowController
{
    public FoldableGridLayout grid;
    public TabsManager tabs;
    public Toggle onlyUnfoldedToggle;
    public InputField searchField;
    public Color evenRowColor;
    public Color oddRowColor;

    private Section currentSection;
    private int shownSectionId = -1;
    private bool isDirty;
    private bool isEditMode;
    private List<MainWindowContentButton> rows = new List<MainWindowContentButton>();

    void Awake()
    {
        currentSection = AppController.GetLastSection();
    }

    public Section GetCurrentSection()
    {
        return currentSection;
    }

    /// <summary>
    /// An id above 0 opens that section; -1 keeps the current one.
    /// </summary>
    public override void UpdateContentObjects(int section = -1)
    {
        if (section > 0)
        {
            currentSection = new Section(section);
            AppController.SetLastSection(section);
        }
        UpdateContentObjects(currentSection);
    }

    /// <summary>
    /// The rows are built again when the section changed or the list is dirty.
    /// </summary>
    public override void UpdateContentObjects(Section section)
    {
        if (section.Id == shownSectionId && !isDirty)
        {
            return;
        }
        currentSection = section;
        shownSectionId = section.Id;
        isDirty = false;

        foreach (MainWindowContentButton row in rows)
        {
            PoolingController.PoolObject(row.gameObject);
        }
        rows.Clear();

        // A section deleted meanwhile has no table left to show, and no tabs.
        tabs.SetTabs(section);
        if (!section.IsTable())
        {
            return;
        }

        List<SQLReturn> records = CustomObject.GetAll(section);
        for (int i = 0; i < records.Count; i++)
        {
            MainWindowContentButton row = PoolingController.RequestObject<MainWindowContentButton>(grid.transform);
            rows.Add(row);
            row.Initialize(new CustomObject(section.Name, records[i].id));
            row.SetFirstLine(i == 0);
            row.SetLastFixedRow(i == records.Count - 1 && section.LockLastRow);
            row.ShowEditInterface(isEditMode);
            if (AppController.IsItemUnfolded(section, records[i].id))
            {
                row.Open();
            }
        }
        grid.SetFilterSettings(AppController.GetFilterSettings(section));
    }

    public void SetDirty()
    {
        isDirty = true;
    }

    public override void RefreshContentObjects()
    {
        SetDirty();
        UpdateContentObjects(currentSection.Id);
    }

    public override void RefreshContentSize()
    {
        grid.ForceUpdate();
    }

    public override string GetHeaderTitle()
    {
        return currentSection.Name;
    }

    public override void SaveCreation()
    {
    }

    public override void CancelCreation()
    {
    }

    /// <summary>
    /// Rows alternate their colour by position.
    /// </summary>
    public Color RequestColor(MainWindowContentButton row)
    {
        return row.transform.GetSiblingIndex() % 2 == 0 ? evenRowColor : oddRowColor;
    }

    public void SetToggleStatus(bool status)
    {
        onlyUnfoldedToggle.isOn = status;
    }

    public void SetSearchFieldString(string str)
    {
        searchField.text = str;
    }

    /// <summary>
    /// In edit mode the user's rows show their delete and edit buttons.
    /// </summary>
    public void SwitchEditMode()
    {
        isEditMode = !isEditMode;
        foreach (MainWindowContentButton row in rows)
        {
            row.ShowEditInterface(isEditMode);
        }
    }
}
