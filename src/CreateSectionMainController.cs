/*
 * Drives a slide-in window that either creates a new section or rebuilds an existing one after its
 * columns were edited. A new section is a database table plus rows in `section` and
 * `subtitlesSection`. Column rows are CreationColumnObject children of ColumnsViewPort, which
 * treats its first child and its last two as fixed. Adding, removing and reordering rows go
 * through this class, which also tells each row which arrows to show. UpdateContentObjects opens
 * the window in create mode, while UpdateContentObjectsWithSection opens it filled for editing and
 * sets isEditing, the flag SaveCreation uses to pick its path. Showing and hiding are coroutines
 * that slide the container and fade the shadow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Data;

public class CreateSectionMainController : WindowController
{
    //Settings
    public float movementSpeed;

    //Top container controls
    public CanvasGroup shadow;
    public RectTransform containerRectTransform;

    //Columns controls
    public InputField SectionName;
    public Dropdown columnOrder;
    public GameObject ColumnField;
    public Transform ColumnsViewPort;
    public Button AddColumnButton;

    //Top left cointainer controls
    public Button FinishCreating;
    public Button CancelCreating;
    public InputField NameInputField;
    
    //Other variables
    private List<CreationColumnObject> addedColumns = new List<CreationColumnObject>();
    /// <summary>
    /// True only from UpdateContentObjectsWithSection until the next save, cancel or deactivate.
    /// While true, SaveCreation rebuilds currentSection instead of creating a new table.
    /// </summary>
    private bool isEditing;
    /// <summary>
    /// Count of main-field toggles handed out by AddNewToggle, kept between 0 and 4.
    /// </summary>
    public int mainToggles = 0;
    /// <summary>
    /// Section being edited; every edit-path step of SaveCreation reads it.
    /// </summary>
    private Section currentSection;
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Both are set in Start. shownPosition is the container's layout position, and hiddenPosition
    /// is the same x moved below by 1.1 times its height.
    /// </summary>
    private Vector2 shownPosition;
    private Vector2 hiddenPosition;
    private CreationColumnObject currentOrderingColumn;
    private CreationColumnObject newColumn;
    // Editing globals
    private string OLDName;
    private string NEWName;
    private int OLDID;
    /// <summary>
    /// Section the subtitle rows are written for. When editing it is looked up by NEWName; when
    /// creating it comes from the id read back after the insert.
    /// </summary>
    private Section newSection;

    private CustomObject currentObject;

    void Start()
    {
        AddColumnButton.onClick.AddListener(() => { AddNewColumn(); });
        // Until AppController records that the warning was given, saving first shows a popup
        // saying new tables always go into the 'Homebrew' category. The save then happens only
        // from its Ok callback, through SaveAndContinue.
        FinishCreating.onClick.AddListener(() => {
            if(!AppController.HasWarnedPlayerAboutHomebrewSection())
            {
                PopUpController.Show("Atenção!", "Novas tabelas são sempre criadas dentro da categoria 'Homebrew'!", "Ok", SaveAndContinue);
            }

            else
            {
                SaveCreation();
            }
        });

        CancelCreating.onClick.AddListener(() => { CancelCreation(); });

        // Example: a container 500 high at y 0 gets a hiddenPosition y of -500 - 50 = -550, so it
        // sits fully below its anchor.
        hiddenPosition = containerRectTransform.anchoredPosition;
        shownPosition = hiddenPosition;
        hiddenPosition.y = -containerRectTransform.rect.height - containerRectTransform.rect.height * 0.1f;
        canvasGroup = GetComponent<CanvasGroup>();
        // The window starts hidden; UpdateContentObjects or UpdateContentObjectsWithSection
        // activate it again.
        this.gameObject.SetActive(false);
    }

    void Update()
    {
        CheckOrderingColumn();
        UpdateColumnName();
    }

    private void CheckOrderingColumn()
    {

    }

    private void UpdateColumnName()
    {
    }

    private void AddNewColumn()
    {
        newColumn = Instantiate(ColumnField, ColumnsViewPort).GetComponent<CreationColumnObject>();
        // Gives the row the controller that its Delete button calls back into.
        newColumn.SetParent(this);
        if(isEditing) { addedColumns.Add(newColumn); }
        // Instantiate appends the row last, so childCount - 3 is then the slot just before the two
        // trailing fixed children. Example: 5 children become 6, and the row moves to index 3,
        // pushing the fixed ones to 4 and 5.
        newColumn.transform.SetSiblingIndex(ColumnsViewPort.childCount - 3);
        newColumn.SetMain();
        // Arrows are recomputed for all children, since the former last row now has a row below
        // it.
        UpdateColumnsArrows();
        UpdateAddColumnButton();
    }

    /// <summary>
    /// Records the Homebrew warning so later saves skip the popup, then saves.
    /// </summary>
    private void SaveAndContinue()
    {
        AppController.PlayerHasBeenWarnedAboutHomebrewSection();
        SaveCreation();
    }

    private void UpdateAddColumnButton()
    {
        // The count includes the fixed children. At 10 or more, the button's parent is hidden so
        // no further row can be added.
        if (ColumnsViewPort.childCount >= 10)
        {
            if (AddColumnButton.transform.parent.gameObject.activeSelf)
            {
                AddColumnButton.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!AddColumnButton.transform.parent.gameObject.activeSelf)
            {
                AddColumnButton.transform.parent.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Builds and runs CREATE TABLE for '&lt;NEWName&gt;_NEW' with an autoincrement id, one
    /// varchar(255) column per row and a deletable flag defaulting to 0. It returns false after a
    /// popup when the name exists, or after logging any other error, and SaveCreation stops in both
    /// cases.
    /// </summary>
    private bool CreateNewTable()
    {
        string query = "CREATE TABLE '" + Connection.SanitizeString(NEWName) + "_NEW'" + "  ( `id`	INTEGER PRIMARY KEY AUTOINCREMENT, ";

        int i = 0;

        // GetComponentsInChildren walks the viewport in hierarchy order, so the first row found
        // always becomes `nome` whatever its typed name. Later rows are lowercased with spaces
        // turned into underscores, so 'Max HP' becomes `max_hp`.
        foreach (CreationColumnObject field in ColumnsViewPort.GetComponentsInChildren<CreationColumnObject>())
        {
            if (i == 0)
            {
                query += "`nome` varchar(255), ";
            }

            else
            {
                query += "`" + Connection.SanitizeString(field.name.ToLower().Replace(' ', '_')) + "` varchar(255), ";
            }

            i++;
        }

        query += "deletable INTEGER DEFAULT 0";

        query += ");";

        try
        {
            Connection.ExecuteQuery(query).Close();
        }

        catch (System.Exception ie)
        {
            if (Connection.LastError == SQLError.TableAlreadyExists)
            {
                PopUpController.Show("Erro", "Já existe uma seção com este nome.", "Ok", null);
                return false;
            }
            Debug.LogError("Error creating table: " + ie.Message);
            return false;
        }


        return true;
    }

    /// <summary>
    /// Copies every row of currentSection into the _NEW table with one multi-row INSERT, returning
    /// true at once when there are no rows. newTableFields is 'ID' plus each row's name, in the new
    /// table's column order. For each of those columns, listOfFieldsCorrectPosition gives the new
    /// field whose name the value is read under from the old object.
    /// </summary>
    private bool PassDataFromOldTableToNew()
    {
        string query = "";
        
        List<SQLReturn> items = CustomObject.GetAll(currentSection);

        if(items.Count <= 0)
        {
            return true;
        }

        query = "INSERT INTO '" + NEWName + "_NEW' SELECT ";

        List<Field> newTableFields = new List<Field>();
        newTableFields.Add(new Field() { Name = "ID" });

        foreach (CreationColumnObject columnObject in ColumnsViewPort.GetComponentsInChildren<CreationColumnObject>())
        {
            newTableFields.Add(new Field() { Name = columnObject.name});
        }
        Debug.Log("----");
        List<int> listOfFieldsCorrectPosition = new List<int>();
        List<int> reservedPositions = new List<int>();

        // A new field whose name matches one in the old section, ignoring case, maps to its own
        // index in newTableFields (the first with that name) and reserves it. Other fields get -1
        // for now.
        int foundPosition = -1;
        foreach(Field newField in newTableFields)
        {
            foundPosition = currentSection.sectionFieldsName.FindIndex(delegate(Field a){ return a.Name.ToLower() == newField.Name.ToLower(); } );

            if (foundPosition >= 0)
            {
                foundPosition = newTableFields.FindIndex(delegate (Field a) { return a.Name.ToLower() == newField.Name.ToLower(); });
                reservedPositions.Add(foundPosition);

                listOfFieldsCorrectPosition.Add(foundPosition);
            }

            else
            {
                listOfFieldsCorrectPosition.Add(-1);
            }
        }

        // Each -1 slot takes the lowest index not yet reserved. Example: fields [ID, X, A] with
        // only ID and A in the old section give [0, -1, 2] with reserved [0, 2]; X then takes 1,
        // giving [0, 1, 2].
        for(int i = 0; i < listOfFieldsCorrectPosition.Count; i++)
        {
            if(listOfFieldsCorrectPosition[i] < 0)
            {
                for(int j = 0; j < newTableFields.Count; j++)
                {
                    if(reservedPositions.FindAll(delegate(int a){ return a == j; }).Count <= 0)
                    {
                        listOfFieldsCorrectPosition[i] = j;
                        reservedPositions.Add(j);
                        break;
                    }
                }
            }
        }

        string queryColumns = string.Empty;

        queryColumns += "(";

        // Column list for the insert: position 0 gives `id` and position 1 is always `nome`,
        // matching CreateNewTable. The rest are lowercased and underscored the same way, and
        // deletable comes last.
        int idIterator = 0;
        foreach (Field newField in newTableFields)
        {
            if (idIterator == 1)
            {
                queryColumns += "`" + "nome" + "`, ";
            }
            else
            {
                queryColumns += "`" + Connection.SanitizeString(newField.Name.ToLower().Replace(' ', '_')) + "`, ";
            }

            idIterator++;
        }

        queryColumns += " 'deletable') values ";

        CustomObject obj;

        // Each old row is loaded as a CustomObject and emits one quoted value per mapped column,
        // with single quotes doubled. It ends with '1' for deletable, so copied rows come out
        // marked deletable.
        foreach (SQLReturn i in CustomObject.GetAll(currentSection))
        {
            queryColumns += "(";

            obj = new CustomObject(currentSection.Name, i.id);
            foreach(int columnIndex in listOfFieldsCorrectPosition)
            {
                queryColumns += "'";

                // Values are looked up by name whatever its case, as the columns were matched
                // above.
                Field oldField = obj.fields.Find(delegate (Field a) { return a.Name.ToLower() == newTableFields[columnIndex].Name.ToLower(); });
                queryColumns += (oldField.rawValue ?? string.Empty).Replace("'", "''");

                queryColumns += "', ";
            }

            queryColumns += "'1'), ";
        }

        // Drops the trailing ', ' after the last value tuple.
        queryColumns = queryColumns.TrimEnd(new char[] { ' ', ',' });

        query = "insert into " + "'"+Connection.SanitizeString(NEWName) + "_NEW'" + " " + queryColumns;
        try
        {
            Connection.ExecuteQuery(query).Close();
        }
        catch (System.Exception ie)
        {
            // The full query is logged before the error so the failing statement can be seen.
            Debug.Log(query);
            Debug.LogError("[Edit Section] Error on passing data from table " + OLDName + " to table " + Connection.SanitizeString(NEWName) + "_NEW: " + ie.Message);

            return false;
        }


        return true;
    }

    /// <summary>
    /// Drops the table under its old name with quotes doubled; it logs and returns false on
    /// failure.
    /// </summary>
    private bool DeleteOldTable()
    {
        try
        {
            string query = "DROP table " + "'"+OLDName.Replace("'", "''")+"'";
            Connection.ExecuteQuery(query).Close();
        }
        catch (System.Exception ie)
        {
            Debug.LogError("[Edit Section] Error on dropping table " + OLDName + ": " + ie.Message);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Points the section row found by OLDID at the new name and resets baseOrdenation to '0'.
    /// SaveCreation calls it only when the name changed.
    /// </summary>
    private bool AlterOldTableSectionNameToNewSection()
    {
        try
        {
            string query = "update section" + " set " + "name = " + "'" + Connection.SanitizeString(NEWName) + "'" + ", 'baseOrdenation' = '0' where id" + " = " + "'" + OLDID + "'";
            Connection.ExecuteQuery(query).Close();
        }
        catch (System.Exception ie)
        {
            Debug.LogError("[Edit Section] Error on renaming table in Sections: " + ie.Message);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Same baseOrdenation reset as above, for an edit that keeps the name.
    /// </summary>
    private bool AlterOldTableSectionOrdenation()
    {
        try
        {
            string query = "update section" + " set " + "'baseOrdenation' = '0' where id" + " = " + "'" + OLDID + "'";
            Connection.ExecuteQuery(query).Close();
        }
        catch (System.Exception ie)
        {
            Debug.LogError("[Edit Section] Error on renaming table in Sections: " + ie.Message);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Renames '&lt;NEWName&gt;_NEW' to the final name. It must run after DeleteOldTable, or an
    /// unchanged name would still be taken by the old table.
    /// </summary>
    private bool RenameNewTable()
    {
        try
        {
            string query = "ALTER TABLE " + "'"+Connection.SanitizeString(NEWName)+"_NEW'" + " RENAME TO " + "'"+Connection.SanitizeString(NEWName) + "'";
            Connection.ExecuteQuery(query).Close();
        }
        catch (System.Exception ie)
        {
            Debug.LogError("[Edit Section] Error on dropping table " + OLDName + ": " + ie.Message);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Deletes currentSection's column metadata rows so AddNewSubtitles can write the new list.
    /// </summary>
    private bool RemoveOldSubtitles()
    {
        try
        {
            string query = "delete from subtitlesSection where idSection = '"+currentSection.Id+ "'";
            Connection.ExecuteQuery(query).Close();
        }
        catch (System.Exception ie)
        {
            Debug.LogError("[Edit Section] Error deleting entry from subtitleSections: " + ie.Message);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Writes the column metadata. An 'ID' row goes under currentSection.Id, then one row per
    /// column under the id of the section looked up by NEWName. Each column row has isMain 1 or 0,
    /// and idBase is the linked section id for dynamic columns or -1 otherwise. Exceptions are not
    /// caught here.
    /// </summary>
    private bool AddNewSubtitles()
    {
        newSection = new Section(NEWName);

        string query = "insert into subtitlesSection (idSection, name, isMain, idBase) values (" + currentSection.Id + ", 'ID', 0, -1), ";

        foreach (CreationColumnObject field in ColumnsViewPort.GetComponentsInChildren<CreationColumnObject>())
        {
            query += "(" + newSection.Id + ", '" + Connection.SanitizeString(field.name) + "', " + (field.isMainField ? 1 : 0) + ", " + (field.isDynamicField? field.sectionID.ToString() : "-1") + "), ";
        }

        query = query.TrimEnd(new char[] { ' ', ',' });
        query += ";";

        Connection.ExecuteQuery(query).Close();


        return true;
    }

    /// <summary>
    /// Whitespace-only names count as empty.
    /// </summary>
    private bool NewNameIsEmpty()
    {
        return SectionName.text.Trim() == string.Empty;
    }

    private bool AllColumnsFilled()
    {
        foreach (CreationColumnObject field in ColumnsViewPort.GetComponentsInChildren<CreationColumnObject>())
        {
            if(field.name.Trim() == string.Empty)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Refuses to save, with a popup, when the section name or any column name is blank. Both paths
    /// end by refreshing the side menu, but early returns skip that.
    /// </summary>
    public override void SaveCreation()
    {
        if (NewNameIsEmpty())
        {
            PopUpController.Show("Erro", "É necessário digitar um nome para a categoria!", "Ok", null);
            return;
        }

        if (!AllColumnsFilled())
        {
            PopUpController.Show("Erro", "É necessário digitar um nome para cada coluna!", "Ok", null);
            return;
        }

        if (isEditing)
        {
            // The edit path rebuilds the table in the order create copy, copy rows, drop old,
            // update section row, rename copy, then replace column metadata. The old table is
            // dropped only once the copy holds its rows; the later steps' results are ignored.
            OLDName = currentSection.Name;
            NEWName = SectionName.text;
            OLDID = currentSection.Id;

            if (!CreateNewTable() || !PassDataFromOldTableToNew())
            {
                return;
            }
            DeleteOldTable();
            if(OLDName != NEWName)
            {
                AlterOldTableSectionNameToNewSection();
            }
            else
            {
                AlterOldTableSectionOrdenation();
            }
            RenameNewTable();
            RemoveOldSubtitles();
            AddNewSubtitles();

            isEditing = false;

            // Returns to the main list on the edited section's id and forces that list to reload
            // its data.
            MainWindow.ChangeWindow(WindowType.MainList, OLDID);
            ((MainListController)MainWindow.Instance.CurrentWindow).SetDirty();
            ((MainListController)MainWindow.Instance.CurrentWindow).UpdateContentObjects();
        }

        else
        {
            // Create path: same table layout as CreateNewTable, but under the typed name itself
            // with no _NEW suffix.
            string query = "CREATE TABLE '" + Connection.SanitizeString(SectionName.text) + "'" + "( `id`	INTEGER PRIMARY KEY AUTOINCREMENT, ";

            int i = 0;

            foreach (CreationColumnObject field in ColumnsViewPort.GetComponentsInChildren<CreationColumnObject>())
            {
                if (i == 0)
                {
                    query += "`nome` varchar(255), ";
                }

                else
                {
                    query += "`" + Connection.SanitizeString(field.name.ToLower().Replace(' ', '_')) + "` varchar(255), ";
                }

                i++;
            }

            query += "deletable INTEGER DEFAULT 0";

            query += ");";

            try
            {
                Connection.ExecuteQuery(query).Close();
            }

            catch (System.Exception ie)
            {
                // Only a name clash gets a popup. Any other failure is logged, and no section row
                // is written for the missing table.
                if (Connection.LastError == SQLError.TableAlreadyExists)
                {
                    PopUpController.Show("Erro", "Já existe uma seção com este nome.", "Ok", null);
                    return;
                }
                Debug.LogError("Error creating table: " + ie.Message);
                return;
            }

            // New sections are always filed under the section named Homebrew, marked deletable,
            // with baseOrdenation 0.
            Section parent = new Section("Homebrew");

            Connection.ExecuteQuery("insert into section (name, isDeletable, baseOrdenation, parentSection) values('" + Connection.SanitizeString(SectionName.text) + "', '1', '0', '"+parent.Id+"')");

            // The new id is read back by name as a 16-bit integer. If several rows match, the last
            // one read wins; if none match, the id stays -1.
            IDataReader command = Connection.ExecuteQuery("select id from section where name = '" + Connection.SanitizeString(SectionName.text)+"'");

            newSection = new Section(-1);
            while(command.Read())
            {
                newSection = new Section(command.GetInt16(0));
            }
            command.Close();

            // The subtitle list matches the edit path: an 'ID' row, then one row per column.
            query = "insert into subtitlesSection (idSection, name, isMain, idBase) values (" + newSection.Id + ", 'ID', 0, -1), ";

            foreach (CreationColumnObject field in ColumnsViewPort.GetComponentsInChildren<CreationColumnObject>())
            {
                // Blank names are skipped, although AllColumnsFilled has already rejected them at
                // this point.
                if(field.name.Trim() != string.Empty)
                {
                    query += "(" + newSection.Id + ", '" + Connection.SanitizeString(field.name) + "', " + (field.isMainField ? 1 : 0) + ", " + (field.isDynamicField ? field.sectionID.ToString() : "-1") + "), ";
                }
            }

            query = query.TrimEnd(new char[] { ' ', ',' });
            query += ";";

            Connection.ExecuteQuery(query).Close();

            MainWindow.ChangeWindow(WindowType.MainList, newSection.Id);
        }

        SideMenu.Instance.UpdateList();
    }

    /// <summary>
    /// Returns to the main list with -1 as the section and leaves edit mode without writing
    /// anything.
    /// </summary>
    public override void CancelCreation()
    {
        MainWindow.ChangeWindow(WindowType.MainList, -1);
        Debug.Log("1");

        isEditing = false;
    }

    /// <summary>
    /// Stops any running slide before starting the slide-out. IsFinalizing stays true until
    /// HideWindow finishes.
    /// </summary>
    public override void DeactivateWindow()
    {
        StopAllCoroutines();
        StartCoroutine(HideWindow());
        IsFinalizing = true;
        isEditing = false;
    }

    /// <summary>
    /// Slides the container to hiddenPosition while fading the shadow from 1 to 0, then clears the
    /// name and column rows and deactivates the object. MoveTowards lands exactly on its target, so
    /// the equality check does end the loop.
    /// </summary>
    IEnumerator HideWindow()
    {
        shadow.alpha = 1f;

        while (containerRectTransform.anchoredPosition != hiddenPosition)
        {
            containerRectTransform.anchoredPosition = Vector2.MoveTowards(containerRectTransform.anchoredPosition, hiddenPosition, movementSpeed * Time.deltaTime);

            shadow.alpha = Mathf.MoveTowards(shadow.alpha, 0f, (movementSpeed/1000f) * Time.deltaTime);

            yield return null;
        }

        SectionName.text = string.Empty;
        ClearFields();
        IsFinalizing = false;
        this.gameObject.SetActive(false);
        Alpha = 0f;
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so the removed row still counts in
    /// childCount. That is why the arrows get childCount - 1 as the count.
    /// </summary>
    public void RemoveColumn(GameObject remove)
    {
        Destroy(remove);
        UpdateColumnsArrows(ColumnsViewPort.childCount - 1);
        UpdateAddColumnButton();
    }

    /// <summary>
    /// Grants a main-field toggle while fewer than 4 are in use; false means the cap is reached.
    /// </summary>
    public bool AddNewToggle()
    {
        if(mainToggles < 4)
        {
            mainToggles++;
            return true;
        }

        return false;
    }

    public void RemoveToggle()
    {
        if(mainToggles > 0)
        {
            mainToggles--;
        }
    }

    public override string GetHeaderTitle()
    {
        return "Criar Nova Seção";
    }

    /// <summary>
    /// Ignores the index and opens the window empty, in create mode.
    /// </summary>
    public override void UpdateContentObjects(int section = -1)
    {
        UpdateContentObjects((Section)(null));
    }

    public override void RefreshContentObjects()
    {

    }

    public override void RefreshContentSize()
    {
    }

    /// <summary>
    /// Activates the object first, because Unity cannot start a coroutine on an inactive object.
    /// </summary>
    public override void UpdateContentObjects(Section section)
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        Alpha = 1;
        StopAllCoroutines();
        StartCoroutine(ShowWindow());
    }

    /// <summary>
    /// Fills the window from an existing section and opens it in edit mode. Entries 0 and 1 and the
    /// last entry of sectionFieldsName get no row, and the rest become rows from sibling index 1
    /// onward. Example: 6 entries give rows for entries 2, 3 and 4 at indices 1, 2 and 3.
    /// </summary>
    public void UpdateContentObjectsWithSection(Section editableSection)
    {
        ClearFields();
        currentSection = editableSection;
        SectionName.text = editableSection.Name;

        for (int i = 2; i < editableSection.sectionFieldsName.Count - 1; i++)
        {
            CreationColumnObject field = Instantiate(ColumnField, ColumnsViewPort).GetComponent<CreationColumnObject>();
            field.SetMain();
            field.WarnChildPosition(i - 1, editableSection.sectionFieldsName.Count);
            field.SetParent(this);
            // Start has not yet run on a row created this frame, so SetField initializes the row
            // itself before filling it.
            field.SetField(editableSection.sectionFieldsName[i]);
            field.transform.SetSiblingIndex(i - 1);
        }

        StopAllCoroutines();
        StartCoroutine(ShowWindow());
        isEditing = true;
    }

    /// <summary>
    /// Resets NameInputField and destroys the column rows, keeping child 0 and the last two.
    /// Example: with 6 children, indices 1 to 3 are destroyed.
    /// </summary>
    private void ClearFields()
    {
        NameInputField.text = "Nome";

        for (int i = 1; i < ColumnsViewPort.childCount - 2; i++)
        {
            GameObject child = ColumnsViewPort.GetChild(i).gameObject;
            Destroy(child);
        }
    }

    /// <summary>
    /// Snaps the container to hiddenPosition, then slides it up while fading the shadow in from 0
    /// to 1.
    /// </summary>
    IEnumerator ShowWindow()
    {
        containerRectTransform.anchoredPosition = hiddenPosition;

        shadow.alpha = 0f;

        while (containerRectTransform.anchoredPosition != shownPosition)
        {
            containerRectTransform.anchoredPosition = Vector2.MoveTowards(containerRectTransform.anchoredPosition, shownPosition, movementSpeed * Time.deltaTime);

            shadow.alpha = Mathf.MoveTowards(shadow.alpha, 1f, (movementSpeed/1000f) * Time.deltaTime);

            yield return null;
        }
    }

    /// <summary>
    /// Index 1 is the topmost row, so only rows at 2 or more move up. After the swap, the row that
    /// was above sits at the old index, and both rows get new arrow states. Example: a row at 3
    /// moves to 2, and the former row at 2 is told it is now at 3.
    /// </summary>
    public void SendUpPosition(CreationColumnObject obj)
    {
        int positionOnHierarchy = FindChildIndex(obj.transform);

        if (positionOnHierarchy >= 2)
        {
            obj.transform.SetSiblingIndex(positionOnHierarchy - 1);
            obj.WarnChildPosition( positionOnHierarchy - 1, ColumnsViewPort.childCount );
            ColumnsViewPort.GetChild(positionOnHierarchy).GetComponent<CreationColumnObject>().WarnChildPosition(positionOnHierarchy, ColumnsViewPort.childCount );
        }
    }

    /// <summary>
    /// Mirror of SendUpPosition. WarnChildPosition hides the down arrow on the last row, which
    /// keeps rows ahead of the trailing fixed children.
    /// </summary>
    public void SendDownPosition(CreationColumnObject obj)
    {
        int positionOnHierarchy = FindChildIndex(obj.transform);

        if (positionOnHierarchy < ColumnsViewPort.childCount - 1)
        {
            obj.transform.SetSiblingIndex(positionOnHierarchy + 1);
            obj.WarnChildPosition(positionOnHierarchy + 1, ColumnsViewPort.childCount );
            ColumnsViewPort.GetChild(positionOnHierarchy).GetComponent<CreationColumnObject>().WarnChildPosition(positionOnHierarchy, ColumnsViewPort.childCount);
        }
    }

    /// <summary>
    /// Linear search among direct children; returns -1 if obj is not one.
    /// </summary>
    private int FindChildIndex(Transform obj)
    {
        for(int i = 0; i < ColumnsViewPort.childCount; i++)
        {
            if (ColumnsViewPort.GetChild(i) == obj)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// value defaults to childCount and is passed as the count to each child. Any exception for a
    /// child is swallowed so the loop still reaches the remaining children.
    /// </summary>
    private void UpdateColumnsArrows(int value = -1)
    {
        if(value == -1)
        {
            value = ColumnsViewPort.childCount;
        }

        for(int i = 0; i < value; i ++)
        {
            try
            {
                ColumnsViewPort.GetChild(i).GetComponent<CreationColumnObject>().WarnChildPosition( i, value );
            }
            catch (System.Exception)
            {
            }
        }
    }
}
