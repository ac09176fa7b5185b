/*
 * Drives one attribute row of an object form: a label, a text input and a dropdown found among the
 * child objects. One of the two Initialize overloads fills the row, either for a new value or from
 * a stored raw value of the form "text|id". Both then call CalibrateFields, which shows or hides
 * the input and the dropdown according to the chosen record. Changing the dropdown re-runs
 * CalibrateFields for the picked entry, and callers read the result back through GetTextValue and
 * GetDropdownValue.
 */
using ExtensionMethods;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreateObjectAttribute : MonoBehaviour
{
    private Text text;
    private InputField inputField;
    private Dropdown dropdown;

    /// <summary>
    /// SetDropDownElements appends each object here in the same order as its option, so
    /// dropdown.value is used directly as an index into this list.
    /// </summary>
    private List<CustomObject> dropdownObjects = new List<CustomObject>();
    private Section columnBaseSection;
    private Field currentField;
    private CustomObject selectedRecord;

    private void Awake()
    {
        text = GetComponentInChildren<Text>();
        inputField = GetComponentInChildren<InputField>();
        dropdown = GetComponentInChildren<Dropdown>();
        // Each edit is passed through RemoveLineEndings and written back into the field.
        inputField.onValueChanged.AddListener(str => { CheckInputFieldValue(str); });
        dropdown.onValueChanged.AddListener(value => { OnDropdownValueChanged(value); });
    }

    public CreateObjectAttribute Initialize(Field column)
    {
        currentField = column;
        if (column.Base <= 0)
        {
            columnBaseSection = new Section(-1);
            SetText(column.Name);
        }
        else
        {
            columnBaseSection = new Section(column.Base);
            List<SQLReturn> dynamicFieldObjects = new List<SQLReturn>();
            try
            {
                // A failed query is only logged, so the row gets an empty dropdown and falls back
                // to id 1 below.
                dynamicFieldObjects = CustomObject.GetAllBase(columnBaseSection, true);
            }
            catch (System.Exception e)
            {
                Debug.LogError("[CreateObjectAttribute] Get all dynamic rows from base section: " + e.Message);
            }
            List<DynamicFieldObject> objects = new List<DynamicFieldObject>();
            foreach (SQLReturn sql in dynamicFieldObjects)
            {
                objects.Add(new DynamicFieldObject(columnBaseSection.Name, sql.id));
            }
            SetDropDownElements(objects);
        }
        dropdown.value = 0;
        // Calibrates against the first loaded entry, or against id 1 when nothing was loaded.
        CalibrateFields(columnBaseSection.Name, dropdownObjects.Count > 0 ? dropdownObjects[0].Id : 1);
        return this;
    }

    public CreateObjectAttribute Initialize(CustomObject currentObject, Field field)
    {
        int selectedIndex = 1;
        currentField = field;
        SetText(field.Name);
        if (field.Base >= 1)
        {
            columnBaseSection = new Section(field.Base);
            // A raw value such as "2.5|7" puts "2.5" into the input and makes 7 the id to
            // preselect; an unparsable id leaves selectedIndex at 1.
            if (field.rawValue.Contains("|"))
            {
                inputField.text = field.rawValue.Split('|')[0];
                try
                {
                    selectedIndex = int.Parse(field.rawValue.Split('|')[1]);
                }
                catch(System.Exception) {}
            }
            else
            {
                // Without a bar, the field's Base number itself is used as the id to preselect.
                selectedIndex = field.Base;
                inputField.text = string.Empty;
            }
            // Unlike the other overload, a failure here is not caught and reaches the caller.
            List<SQLReturn> dynamicFieldObjects = CustomObject.GetAllBase(columnBaseSection, true);
            List<DynamicFieldObject> objects = new List<DynamicFieldObject>();
            foreach(SQLReturn sql in dynamicFieldObjects)
            {
                objects.Add(new DynamicFieldObject(columnBaseSection.Name, sql.id));
            }
            SetDropDownElements(objects, selectedIndex);
        }
        else
        {
            columnBaseSection = new Section(-1);
            inputField.text = field.Value;
        }
        CalibrateFields(columnBaseSection.Name, selectedIndex);
        return this;
    }

    private void CalibrateFields(string name, int id)
    {
        // A real section name loads the record with that id, and whether that record's Name
        // contains "%s" decides if a decimal-number input is shown beside the dropdown.
        if (name.Trim() != string.Empty && name.Trim() != "-")
        {
            selectedRecord = new CustomObject(columnBaseSection.Name, id);
            if(!selectedRecord.Name.Contains("%s"))
            {
                inputField.gameObject.SetActive(false);
            }
            else
            {
                inputField.gameObject.SetActive(true);
                inputField.contentType = InputField.ContentType.DecimalNumber;
            }
            dropdown.gameObject.SetActive(true);
        }
        else
        {
            inputField.contentType = InputField.ContentType.Standard;
            // A "-" name shows only the dropdown, while a blank name shows only the free text
            // input.
            if(name.Trim() == "-")
            {
                inputField.gameObject.SetActive(false);
                dropdown.gameObject.SetActive(true);
            }
            else
            {
                inputField.gameObject.SetActive(true);
                dropdown.gameObject.SetActive(false);
            }
        }
    }

    public string GetTextValue()
    {
        if (!inputField.gameObject.activeSelf)
        {
            return string.Empty;
        }
        // A hidden input yields empty; a blank input yields empty when the dropdown carries the
        // value, and "-" when the input is the only control.
        return inputField.text.Trim() == string.Empty ? (dropdown.gameObject.activeSelf ? string.Empty : "-") : inputField.text.Trim();
    }

    public Field GetField()
    {
        return currentField;
    }

    public string GetDropdownValue()
    {
        // Yields "|" plus the chosen entry's Id, matching the "text|id" layout that the second
        // Initialize splits.
        return dropdown.gameObject.activeSelf ? "|" + dropdownObjects[dropdown.value].Id : string.Empty;
    }

    public void SetText(string text)
    {
        this.text.text = text;
    }

    public CreateObjectAttribute SetDropDownElements(List<DynamicFieldObject> objects, int selected = -1)
    {
        dropdown.ClearOptions();
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        int counter = 0;
        int selectedPosition = -1;
        foreach (DynamicFieldObject obj in objects)
        {
            // Matches on the Id, not on the position; with the default of -1 nothing is
            // preselected.
            if (obj.Id == selected && selected >= 0)
            {
                selectedPosition = counter;
            }
            string content = string.Empty;
            // Weighted objects take their label from the second-to-last field, and all others from
            // the last field.
            if(obj.HasWeight) {
                content = obj.fields[obj.fields.Count - 2].GetFormattedValue();
            }
            else {
                content = obj.fields[obj.fields.Count - 1].GetFormattedValue();
            }

            options.Add(new Dropdown.OptionData(content));
            dropdownObjects.Add(obj);
            counter++;
        }
        dropdown.AddOptions(options);
        if (selectedPosition >= 0)
        {
            // Setting value raises the dropdown's onValueChanged when it differs, which re-runs
            // CalibrateFields through OnDropdownValueChanged.
            dropdown.value = selectedPosition;
        }
        return this;
    }

    private void OnDropdownValueChanged(int index)
    {
        CalibrateFields(dropdownObjects[index].Name, dropdownObjects[index].Id);
    }

    private void CheckInputFieldValue(string str)
    {
        inputField.text = str.RemoveLineEndings();
    }
}
