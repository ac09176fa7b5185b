/*
 * Represents one column row in the section editor. Each frame it copies its input text into the
 * public name field. It offers a type dropdown of plain text or a link to a base section, and
 * shows up and down arrows according to its position. Arrow clicks go to the
 * CreateSectionMainController found above it, while Delete goes to the one given through
 * SetParent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;

public class CreationColumnObject : MonoBehaviour
{
    /// <summary>
    /// Hides UnityEngine.Object.name, so code typed as CreationColumnObject reads the typed column
    /// name, not the GameObject's name.
    /// </summary>
    public string name;
    public bool isMainField;
    public bool isLocked;
    /// <summary>
    /// Set by the dropdown. sectionID is the chosen base section's id, or -1 with isDynamicField
    /// false for plain text.
    /// </summary>
    public bool isDynamicField;
    public int sectionID;
    public Button upArrow;
    public Button downArrow;

    private CreateSectionMainController mainController;
    private UnityEngine.UI.Text text;
    private InputField inputField;
    private Dropdown dropdown;
    private CreateSectionMainController parent;

    private List<Section> dropdownObjects = new List<Section>();

    private void Start()
    {
        Initialize();
    }

    /// <summary>
    /// The mainController check makes this run once, whether Start or an early SetField calls it
    /// first, so the arrow listeners are never added twice.
    /// </summary>
    private void Initialize()
    {
        if(mainController != null)
        {
            return;
        }

        mainController = GetComponentInParent<CreateSectionMainController>();
        text = GetComponentInChildren<UnityEngine.UI.Text>();
        dropdown = GetComponentInChildren<Dropdown>();
        inputField = GetComponentInChildren<InputField>();

        if(upArrow != null)
        {
            upArrow.onClick.AddListener(UpPosition);
        }

        if(downArrow != null)
        {
            downArrow.onClick.AddListener(DownPosition);
        }

        SetDropDownElements();
    }

    public void SetMain()
    {
        isMainField = true;
    }

    /// <summary>
    /// Locked rows keep their name; other rows copy the input text every frame.
    /// </summary>
    private void Update()
    {
        if(isLocked)
        {
            return;
        }

        name = inputField.text;
    }

    public void Click()
    {
    }

    public void Delete()
    {
        parent.RemoveColumn(this.gameObject);
    }

    public void UpPosition()
    {
        mainController.SendUpPosition(this);
    }

    public void DownPosition()
    {
        mainController.SendDownPosition(this);
    }

    public void SetParent(CreateSectionMainController parent)
    {
        this.parent = parent;
    }

    public void SetField(Field field)
    {
        // The dropdown is set before the text, so the section name written by the dropdown handler
        // is replaced by the stored field name.
        Initialize();
        
        if(field.Base >= 0)
        {
            SetDropdownValue(dropdownObjects.FindIndex(delegate(Section a){return a.Id == field.Base;}));
        }
        else
        {
            SetDropdownValue(0);
        }

        inputField.text = field.Name;
    }

    #region Description/Dropdown Handling

    /// <summary>
    /// dropdownObjects runs parallel to the options: index 0 is 'Texto' with Section(-1), then each
    /// base section follows. A dropdown index therefore picks its Section directly.
    /// </summary>
    public void SetDropDownElements()
    {
        if(dropdown == null)
        {
            return;
        }

        dropdown.ClearOptions();

        List<Dropdown.OptionData> opt = new List<Dropdown.OptionData>();
        opt.Add(new Dropdown.OptionData("Texto"));
        dropdownObjects.Add(new Section(-1));
        foreach (SQLReturn item in Section.GetAllBase())
        {
            opt.Add(new Dropdown.OptionData(item.name));
            dropdownObjects.Add(new Section(item.id));
        }
        dropdown.AddOptions(opt);
        dropdown.onValueChanged.AddListener(OnDropdownValueChanged);
    }

    void OnDropdownValueChanged(int index)
    {
        sectionID = dropdownObjects[index].Id;
        
        if(sectionID == -1)
        {
            isDynamicField = false;
            return;
        }

        isDynamicField = true;
        inputField.text = dropdownObjects[index].Name;
    }

    private void SetDropdownValue(int index)
    {
        dropdown.value = index;
    }

    #endregion

    /// <summary>
    /// The up arrow is hidden at index 1 or lower, and the down arrow at childCount - 3 or higher.
    /// Example: with 6 children, rows sit at 1 to 3, so the row at 1 has no up arrow and the row at
    /// 3 has no down arrow.
    /// </summary>
    public void WarnChildPosition(int currentIndex, int childCount)
    {
        if (currentIndex <= 1)
        {
            HideUpArrow();
        }
        else
        {
            ShowUpArrow();
        }

        if (currentIndex >= childCount - 3)
        {
            HideDownArrow();
        }
        else
        {
            ShowDownArrow();
        }
    }

    private void HideUpArrow()
    {
        if(upArrow != null) { upArrow.gameObject.SetActive(false); }
    }

    private void ShowUpArrow()
    {
        if(upArrow != null) { upArrow.gameObject.SetActive(true); }
    }

    private void HideDownArrow()
    {
        if(downArrow!= null) { downArrow.gameObject.SetActive(false); }
    }

    private void ShowDownArrow()
    {
        if(downArrow != null) { downArrow.gameObject.SetActive(true); }
    }
}
