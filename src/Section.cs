/*
 * Loads one row of the section table, found by id or by name, into a Section and builds what hangs
 * off it. Column 0 goes into fields[0].Name, which Id reads back; column 1 goes into
 * fields[0].Value, which Name reads back; further columns fill the ordering, parent and lock
 * values. If a database table carries the section's name, that section's rows of subtitlesSection
 * are read into sectionFieldsName. Otherwise each row whose parentSection equals this id is loaded
 * as a child Section, recursively. The static GetAll and GetAllBase methods return id and name
 * pairs.
 */
using System.Collections.Generic;
using System.Data.Common;

public class Section : SQLObject
{
    #region privateVars

    private int _baseOrdenation;
    private int _parentSection;
    [System.NonSerialized]
    private List<Section> _subCategories;

    private bool _lockLastRow;

    #endregion

    /// <summary>
    /// Parses the first column of the loaded row; -1 means nothing was loaded, for example when no
    /// row matched.
    /// </summary>
    public int Id
    {
        get
        {
            if (fields.Count > 0)
            {
                return int.Parse(fields[0].Name);
            }
            return -1;
        }
    }
    public string Name
    {
        get
        {
            if (fields.Count > 0) return fields[0].Value;
            return string.Empty;
        }
    }
    /// <summary>
    /// With no loaded row this reports true; otherwise it returns the IsMain flag read from column
    /// 2.
    /// </summary>
    public bool IsDeletable {
        get {
            if (fields.Count > 0) return fields[0].IsMain;
            return true;
        }
    }
    public int BaseOrdenation
    {
        get { return _baseOrdenation; }
    }
    public int ParentSection
    {
        get { return _parentSection; }
    }
    public List<Section> SubCategories
    {
        get
        {
            if (_subCategories == null)
            {
                _subCategories = new List<Section>();
            }
            return _subCategories;
        }

        private set
        {
            _subCategories = value;
        }
    }

    public bool LockLastRow
    {
        get
        {
            return _lockLastRow;
        }
    }

    public List<Field> sectionFieldsName;

    #region constructors
    /// <summary>
    /// Loads nothing, so Id is -1 and Name is empty on an object built this way.
    /// </summary>
    public Section()
    {
        fields = new List<Field>();
        sectionFieldsName = new List<Field>();
    }

    public Section(int id)
    {
        // The loading constructors run queries at once and, for a non-table section, construct
        // every child Section, each of which runs its own queries in turn.
        Initialize(id);
    }
    public Section(string name)
    {
        Initialize(name);
    }

    #endregion

    #region requests
    private void Initialize(string name)
    {
        DbDataReader reader = Connection.ExecuteQuery("SELECT * FROM section where name = :p0", name);

        if (fields == null) {
            fields = new List<Field>();
        }
        fields.Clear();
        // If several rows match, each one adds a Field, and the ordering, parent and lock values
        // end up taken from the last row read.
        while (reader.Read())
        {
            fields.Add(new Field() { Name = reader.GetString(0), Value = reader.GetString(1), IsMain = (reader.GetInt16(2) == 1) });
            _baseOrdenation = reader.GetInt32(4);
            _parentSection = reader.GetInt32(5);
            _lockLastRow = (reader.GetInt32(6) == 1);
        }

        // IsTable looks up sqlite_master by Name, which depends on the fields loaded just above,
        // so this order matters.
        if (IsTable())
        {
            if (sectionFieldsName == null) {
                sectionFieldsName = new List<Field>();
            }
            sectionFieldsName.Clear();
            // This overload was given a name, so it uses the id text from column 0 as the
            // parameter.
            reader = Connection.ExecuteQuery("SELECT name, isMain, idBase FROM subtitlesSection where idSection = :p0", fields[0].Name);
            while (reader.Read())
            {
                sectionFieldsName.Add(new Field() { Name = reader.GetString(0), Value = string.Empty, IsMain = (reader.GetInt16(1) == 1), Base = reader.GetInt16(2) });
            }
        }
        else
        {
            // Children are the rows whose parentSection equals this section's id.
            reader = Connection.ExecuteQuery("SELECT * FROM section where parentSection = :p0", Id);
            if (SubCategories == null) {
                SubCategories = new List<Section>();
            }
            SubCategories.Clear();
            while (reader.Read())
            {
                // Each child is built by id, so it goes through the other Initialize and loads its
                // own children.
                SubCategories.Add(new Section(reader.GetInt32(0)));
            }
        }
    }
    private void Initialize(int id)
    {
        DbDataReader reader = Connection.ExecuteQuery("SELECT * FROM section where id = :p0", id);

        if (fields == null)
        {
            fields = new List<Field>();
        }
        fields.Clear();
        while (reader.Read())
        {
            fields.Add(new Field() { Name = reader.GetString(0), Value = reader.GetString(1), IsMain = (reader.GetInt16(2) == 1) });
            _baseOrdenation = reader.GetInt32(4);
            _parentSection = reader.GetInt32(5);
            _lockLastRow = (reader.GetInt32(6) == 1);
        }
        if (IsTable())
        {
            if (sectionFieldsName == null)
            {
                sectionFieldsName = new List<Field>();
            }
            sectionFieldsName.Clear();
            reader = Connection.ExecuteQuery("SELECT name, isMain, idBase FROM subtitlesSection where idSection = :p0", id);
            while (reader.Read())
            {
                sectionFieldsName.Add(new Field() { Name = reader.GetString(0), Value = string.Empty, IsMain = (reader.GetInt16(1) == 1), Base = reader.GetInt16(2) });
            }
        }
        else
        {
            reader = Connection.ExecuteQuery("SELECT * FROM section where parentSection = :p0", id);
            if (SubCategories == null) {
                SubCategories = new List<Section>();
            }
            SubCategories.Clear();
            while (reader.Read())
            {
                SubCategories.Add(new Section(reader.GetInt32(0)));
            }
        }
    }
    #endregion

    /// <summary>
    /// Reloads from the database by the current id; the IsTable answer is cached and is not checked
    /// again.
    /// </summary>
    public void Update()
    {
        Initialize(Id);
    }

    public bool IsCategory()
    {
        // A parent of zero or below counts as a category, so rows with -1, which GetAll's category
        // filter selects, and rows with 0 both qualify.
        return ParentSection <= 0;
    }
    public bool IsSubCategory()
    {
        return ParentSection > 0;
    }

    /// <summary>
    /// Cache for IsTable: the first call queries, and later calls return the stored answer.
    /// </summary>
    private bool hasCheckedTable;
    private bool isTable;
    public bool IsTable()
    {
        if (!hasCheckedTable)
        {
            // A failing query is treated as no table, and the answer is cached either way.
            try
            {
                DbDataReader reader = Connection.ExecuteQuery("SELECT name FROM sqlite_master WHERE type='table' AND name = :p0", Name);
                int count = 0;
                while (reader.Read())
                {
                    count++;
                }
                isTable = (count > 0);
            }
            catch (System.Exception)
            {
                isTable = false;
            }
            hasCheckedTable = true;
        }
        return isTable;
    }

    /// <summary>
    /// With includeBase false, only rows whose isBase is null or 0 are kept; categoryType adds a
    /// parentSection test, and All adds none. For example, includeBase false with Category runs
    /// SELECT id, name FROM section where (isBase is null or isBase = 0) and parentSection = -1.
    /// </summary>
    public static List<SQLReturn> GetAll(bool includeBase, CategoryType categoryType = CategoryType.All)
    {
        List<SQLReturn> all = new List<SQLReturn>();
        DbDataReader reader;
        string filter = string.Empty;
        // The filter starts with where when it is the only condition, and with and when it follows
        // the isBase test.
        if (includeBase)
        {
            switch (categoryType)
            {
                case CategoryType.Category:
                    filter = "where parentSection = -1";
                    break;
                case CategoryType.SubCategory:
                    filter = "where parentSection <> -1";
                    break;
            }
            reader = Connection.ExecuteQuery(string.Format("SELECT id, name FROM section {0}", filter));
        }
        else
        {
            switch (categoryType)
            {
                case CategoryType.Category:
                    filter = "and parentSection = -1";
                    break;
                case CategoryType.SubCategory:
                    filter = "and parentSection <> -1";
                    break;
            }
            reader = Connection.ExecuteQuery(string.Format("SELECT id, name FROM section where (isBase is null or isBase = 0) {0}", filter));
        }
        while (reader.Read())
        {
            all.Add(new SQLReturn()
            {
                id = reader.GetInt16(0),
                name = reader.GetString(1)
            });
        }
        return all;
    }

    /// <summary>
    /// Returns only rows flagged isBase = 1, the set that GetAll leaves out when includeBase is
    /// false.
    /// </summary>
    public static List<SQLReturn> GetAllBase()
    {
        List<SQLReturn> all = new List<SQLReturn>();
        
        DbDataReader reader = Connection.ExecuteQuery("SELECT id, name FROM section where isBase = 1");
        
        while (reader.Read())
        {
            all.Add(new SQLReturn()
            {
                id = reader.GetInt16(0),
                name = reader.GetString(1)
            });
        }
        return all;
    }
}
