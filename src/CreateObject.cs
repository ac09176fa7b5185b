/*
 * Form window that builds one input per column of a section, slides in, and on Apply writes an SQL
 * insert or update against the table named after the section. A Section (or an id that is loaded
 * into one) opens an empty form, and a CustomObject opens a form for that object. Both paths
 * rebuild fieldList, build the quoted column list, start ShowWindow and set isEditing, which
 * SaveCreation reads to choose between update and insert. Update enables Apply only while the name
 * input has a value. Cancel and DeactivateWindow slide the panel out and then destroy the inputs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreateObject : WindowController
{
    public float movementSpeed;

    public Text header;

    public CanvasGroup shadow;

    public RectTransform containerRectTransform;

    public CreateObjectAttribute attributePrefab;
    
    public Transform viewPort;

    public Button Apply;

    public Button Cancel;

    private bool isEditing;

    private Vector2 shownPosition;

    private Vector2 hiddenPosition;

    private Section currentSection;

    /// <summary>
    /// The comma-separated, quoted column list used by the insert. The first entry is always
    /// 'nome', and the others are lowercased field names with spaces turned into underscores, so
    /// "Peso Total" becomes 'peso_total'.
    /// </summary>
    private string fields;

    private CustomObject currentObject;

    /// <summary>
    /// Kept in column order: index 0 is the name input, which both Update and SaveCreation depend
    /// on.
    /// </summary>
    private List<CreateObjectAttribute> fieldList = new List<CreateObjectAttribute>();

    void Start()
    {
        Apply.onClick.AddListener(() =>
        {
            SaveCreation();
        });

        Cancel.onClick.AddListener(() =>
        {
            CancelCreation();
        });

        // The shown position comes from the layout set in the scene, and the hidden position is
        // the same x at y -1200.
        shownPosition = containerRectTransform.anchoredPosition;
        hiddenPosition = shownPosition;
        hiddenPosition.y = -1200f;
        
        // The window starts inactive; UpdateContentObjects(int) activates it before any content is
        // built.
        this.gameObject.SetActive(false);
    }

    public override void UpdateContentObjects(int id)
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        // Alpha is set to 1 here and set back to 0 at the end of HideWindow.
        Alpha = 1f;

        currentSection = LoadNewSection(id);

        UpdateContentObjects(currentSection);
    }

    public override void UpdateContentObjects(Section currentSection)
    {
        ClearFields();

        header.text = "Adicionar " + currentSection.Name;
        fields = string.Empty;


        // Column 0 is skipped. For columns [id, nome, peso] this creates two inputs and produces
        // fields "'nome', 'peso'".
        for (int i = 1; i < currentSection.sectionFieldsName.Count; i++)
        {
            //Equalize the columns without ID (col 0) and first column (col 1), wich always has the same value.
            if (i == 1)
            {
                //Add the mandatory first column.
                fields += "'nome', ";
            }
            else
            {
                fields += "'" + Connection.SanitizeString(currentSection.sectionFieldsName[i].Name.ToLower().Replace(" ", "_")) + "', ";
            }

            CreateObjectAttribute attribute = Instantiate(this.attributePrefab.gameObject, this.viewPort.transform).GetComponent<CreateObjectAttribute>();

            // Columns with a positive Base also get the attribute's text set to the column name
            // after Initialize.
            if (currentSection.sectionFieldsName[i].Base <= 0)
            {
                attribute.Initialize(currentSection.sectionFieldsName[i]);
            }
            else
            {
                attribute.Initialize(currentSection.sectionFieldsName[i]).SetText(currentSection.sectionFieldsName[i].Name);
            }

            // i - 1 places the inputs under viewPort in column order, with the first input at
            // index 0.
            attribute.transform.SetSiblingIndex(i - 1);
            fieldList.Add(attribute);
        }

        // Removes the trailing ", " left by the loop; TrimEnd strips every trailing space and
        // comma.
        fields = fields.TrimEnd(new char[] {' ', ','});
        // Stops any show or hide already running, so ShowWindow restarts from the hidden position.
        StopAllCoroutines();
        StartCoroutine(ShowWindow());
        this.isEditing = false;
    }

    public void UpdateContentObjects(CustomObject editableObject)
    {
        ClearFields();

        currentObject = editableObject;
        currentSection = editableObject.Section;

        header.text = "Alterar " + editableObject.Name;
        fields = string.Empty;
        
        // The loop starts at index 1 and stops before the last field, so neither the first nor the
        // last entry of fields gets an input.
        for (int i = 1; i < editableObject.fields.Count - 1; i++)
        {
            //Equalize the columns without ID (col 0) and first column (col 1), wich always has the same value.
            if (i == 1)
            {
                fields += "'nome', ";
            }
            else
            {
                fields += "'" + Connection.SanitizeString(editableObject.fields[i].Name.ToLower().Replace(" ", "_")) + "', ";
            }

            CreateObjectAttribute attribute = Instantiate(this.attributePrefab.gameObject, this.viewPort.transform).GetComponent<CreateObjectAttribute>();
                        
            attribute.Initialize(editableObject, editableObject.fields[i]);

            attribute.transform.SetSiblingIndex(i - 1);
            this.fieldList.Add(attribute);
        }

        this.fields = fields.TrimEnd(new char[] {' ', ','});
        StopAllCoroutines();
        StartCoroutine(ShowWindow());

        // isEditing is set only after the inputs exist, which makes SaveCreation build an update
        // keyed on currentObject.Id.
        this.isEditing = true;
    }

    private IEnumerator ShowWindow()
    {
        this.containerRectTransform.anchoredPosition = this.hiddenPosition;
        this.shadow.alpha = 0;

        // MoveTowards reaches the target exactly, so the loop ends. The shadow fades at
        // movementSpeed / 250 per second: with a speed of 1000 it reaches 1 in 0.25 s, while the
        // 1200-unit slide takes 1.2 s.
        while (this.containerRectTransform.anchoredPosition != this.shownPosition)
        {
            containerRectTransform.anchoredPosition = Vector2.MoveTowards(this.containerRectTransform.anchoredPosition,
                                                    this.shownPosition, movementSpeed * Time.deltaTime);

            shadow.alpha = Mathf.MoveTowards(shadow.alpha, 1, movementSpeed / 250f * Time.deltaTime);
            yield return null;
        }
    }

    private void Update()
    {
        // Apply is enabled only while the first input, the name, is non-empty. A blank text input
        // reads as "-".
        if (this.fieldList.Count > 0)
        // First attribute is the name of the object. It cannot be empty.
        if (this.fieldList[0].GetTextValue() == string.Empty || this.fieldList[0].GetTextValue() == "-")
        {
            Apply.interactable = false;
        }
        else
        {
            Apply.interactable = true;
        }
    }
    
    public override void SaveCreation()
    {
        string query = string.Empty;
        string values = string.Empty;
        // If it is editing, edit.
        if (this.isEditing)
        {
            query = "update '" + Connection.SanitizeString(currentSection.Name) + "' set ";
            values = string.Empty;
            int count = 0;

            foreach (CreateObjectAttribute field in this.fieldList)
            {
                if (count == 0)
                {
                    // The first input always writes the 'nome' column, which matches the 'nome'
                    // entry used for inserts. Each value is the sanitized text followed by the
                    // dropdown value.
                    values += "'nome' = '" + Connection.SanitizeString(field.GetTextValue()) + field.GetDropdownValue() + "', ";
                }
                else
                {
                    values += "'" + Connection.SanitizeString(field.GetField().Name.ToLower().Replace(" ", "_")) + "' = '" + Connection.SanitizeString(field.GetTextValue()) + field.GetDropdownValue() + "', ";
                }

                count++;
            }
            
            // The trailing ", " is trimmed before the where clause is appended.
            values = values.TrimEnd(new char[] {' ', ','});

            values += "where id='" + this.currentObject.Id + "'";
        }
        else
        {
            // The insert also adds a 'deletable' column, filled with a literal 1, so two inputs
            // produce "('a', 'b', 1)".
            query = "insert into '" + Connection.SanitizeString(currentSection.Name) + "' (" + fields + ", 'deletable') values ";
            values = "(";

            foreach (CreateObjectAttribute field in this.fieldList)
            {
                values += "'" + Connection.SanitizeString(field.GetTextValue()) + field.GetDropdownValue() + "', ";
            }

            values += "1)";

            Debug.Log(query + values);
        }

        // The reader is closed at once. Then the main list is opened for the same section, and
        // only after ChangeWindow does CurrentWindow refer to the MainListController that is
        // marked dirty and refreshed.
        Connection.ExecuteQuery(query + values).Close();
        MainWindow.ChangeWindow(WindowType.MainList, currentSection.Id);
        ((MainListController)MainWindow.Instance.CurrentWindow).SetDirty();
        ((MainListController)MainWindow.Instance.CurrentWindow).UpdateContentObjects();
        SideMenu.Instance.UpdateList();
    }

    public override void CancelCreation()
    {
        // The main list is made current before this window starts hiding.
        MainWindow.Instance.SetCurrentWindow(WindowType.MainList);
        this.DeactivateWindow();
    }

    public override void DeactivateWindow()
    {
        StopAllCoroutines();
        StartCoroutine(this.HideWindow());
        // IsFinalizing stays true while the panel slides out, and HideWindow clears it at the end.
        this.IsFinalizing = true;
    }

    private IEnumerator HideWindow()
    {
        this.shadow.alpha = 1;

        while (this.containerRectTransform.anchoredPosition != this.hiddenPosition)
        {
            this.containerRectTransform.anchoredPosition = Vector2.MoveTowards(this.containerRectTransform.anchoredPosition,
                                                    this.hiddenPosition, movementSpeed * Time.deltaTime);

            this.shadow.alpha = Mathf.MoveTowards(this.shadow.alpha, 0, movementSpeed / 250f * Time.deltaTime);
            yield return null;
        }

        // The inputs are destroyed only after the slide has finished, so they stay visible while
        // the panel moves.
        foreach (CreateObjectAttribute attribute in this.fieldList)
        {
            Destroy(attribute.gameObject);
        }

        this.fieldList.Clear();
        this.IsFinalizing = false;
        // Deactivating here is what makes the next UpdateContentObjects(int) call reactivate the
        // window.
        this.gameObject.SetActive(false);
        this.Alpha = 0;
    }

    public override void RefreshContentObjects()
    {
        // The rebuild stops the hide started here, so the inputs just rebuilt stay on screen.
        this.DeactivateWindow();
        this.UpdateContentObjects(this.currentSection);
    }

    public override void RefreshContentSize()
    {
        
    }

    public override string GetHeaderTitle()
    {
        return "Adicionar Novo Item";
    }

    private void ClearFields()
    {
        // Called at the start of both build paths so that inputs from a previous form are never
        // left in fieldList.
        foreach (CreateObjectAttribute attribute in this.fieldList)
        {
            Destroy(attribute.gameObject);
        }

        this.fieldList.Clear();
    }

}
