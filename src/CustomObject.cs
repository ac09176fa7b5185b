using System.Collections.Generic;
using System;
using UnityEngine;
using System.Data.Common;
using ExtensionMethods;

//! In the CustomObject we use a view from SQLObject, so we can make DataMold support many projects, adapting itself to them.
//! In here is also where we can get a Field that contains a whole lot of information about this column from database.
[Serializable]
public struct Field{
	private string _Name;
	//! Caption that is going to be shown to user during the presentation of the data on Visualizer.
	public string Name {
		set {
			_Name = value;
		}
		get {
			return Connection.SanitizeString(_Name);
		}
	}

	//! Is the real value of this column from database.
	public string Value;
	//! This value is used to display the most important columns in the presentation.
	public bool IsMain;
	private int _isBase;
	public string rawValue;
	//! When the weight column is present in the table, the column will be considered item to be classified by user.
	public float weight;
	public bool HasWeight;

	//------------------
	//Properties
	//------------------
	public int Base{
		set {
			_isBase = value;
			// rawValue is saved before Value changes, so the stored text survives masking or
			// trimming.
			rawValue = Value;
			if(_isBase > 0){
				MaskValue();
			}   else if(Value.Contains("|")){
				Value = rawValue.Split(new char[]{'|'})[0];
			}
		}
		get{
			return _isBase;
		}
	}

	private void MaskValue(){
		Section baseSection = new Section(Base);
		// A section built from Base with a negative Id leaves Value unchanged.
		if(baseSection.Id < 0){
			return;
		}

		string newValue, prefix;
		// In "prefix|id", the id selects the linked row and the prefix fills that row's "%s"
		// placeholder.
		if(Value.Contains("|")){
			string[] split = Value.Split(new char[]{'|'});
			newValue = split[1];
			prefix = split[0];
		}
		else{
			newValue = Value;
			prefix = string.Empty;
		}

		// Single quotes are doubled so names and ids stay inside the SQL string literals.
		DbDataReader reader = Connection.ExecuteQuery("SELECT * FROM '" + baseSection.Name.Replace("'", "''") + "' where id = '" + newValue.Replace("'", "''") + "'");
		// Column 1 of the linked row replaces Value. When several rows match, the last one wins;
		// with none, Value stays as read.
		while(reader.Read()){
			if(reader.GetFieldType(1) == typeof(Int16)){
				Value = reader.GetInt16(1).ToString();
			}
			else if(reader.GetFieldType(1) == typeof(Int32)){
				Value = reader.GetInt32(1).ToString();
			}
			else if(reader.GetFieldType(1) == typeof(Int64)){
				Value = reader.GetInt64(1).ToString();
			}
			else if(reader.GetFieldType(1) == typeof(string)){
				try {
					Value = reader.GetString(1);
				}
				catch (Exception) {
					Value = "-";
				}
			}
			else{
				Debug.LogError("[SQLObject : FillFields] Type " + reader.GetFieldType(1).Name + " from database " + baseSection.Name + " not treated. Ignoring.");
			}
			// A prefix of "0" shows "-" instead of the linked text. With "5|12" and a linked text
			// "%s units", the result is FormatNumber of "5" followed by " units".
			if(prefix == "0"){
				Value = "-";
			}
			else{
				Value = Value.Replace("%s", prefix.FormatNumber());
			}
		}
		this.LoadWeight(baseSection, newValue);
	}

	private void LoadWeight(Section baseSection, string fieldID){
		var reader = Connection.ExecuteQuery ("PRAGMA table_info('" + baseSection.Name.Replace("'", "''") + "')");

		HasWeight = false;
		try{
			while (reader.Read()) {
				// Column 1 of SQLite table_info rows is the column name, so the weight is only
				// read when the table has a weight column.
				if (reader.GetString (1) == "weight") {
					HasWeight = true;
					var readerWeight = Connection.ExecuteQuery ("SELECT weight FROM '" + baseSection.Name.Replace("'", "''") + "' where id = '" + fieldID.Replace("'", "''") + "'");
					while (readerWeight.Read()) {
						weight = readerWeight.GetFloat (0);
					}
				}
			}
		}
		catch(Exception){
			// Any failure resets to no weight, with a weight of 1.
			HasWeight = false;
			weight = 1;
		}
	}

	public string GetFormattedValue(){
		// Removes any "%s" placeholder that was not filled, then trims.
		return Value.Replace("%s", string.Empty).Trim();
	}


}

//! This is an object that represents a row of the table, since the id column, that go until last.
//! This class is highly based on SQLObject class, which can be seem as a blueprint to this class.
[Serializable]
public class CustomObject : SQLObject{
	public Section Section;

	//! Constructs a table row with an empty database and no fields.
	public CustomObject(){
	}

	//! Constructs a table row with an empty row to an specified database.
	//! @param database Name of table to be used as blueprint.
	public CustomObject(string database){
		this.database = database;
	}

	//! @param database The name of the table representing a Section used to create the new object.
	//! @param id The id of the row to be created.
	public CustomObject(string database, int id){
		Section = new Section(database);

		//Fills Database Row
		this.database = database;
		// Fields follow column order, so Id reads column 0 and Name reads column 1. Columns of
		// other types add no field.
		DbDataReader reader = Connection.ExecuteQuery("SELECT * FROM '" + database.Replace("'", "''") + "' where id = '" + id + "'");
		fields = new List<Field>();
		while(reader.Read()){
			for(int i = 0 ; i < reader.FieldCount ; i++){
				if(reader.GetFieldType(i) == typeof(Int16))
				{
					fields.Add(new Field{Value = reader.GetInt16(i).ToString()});
				}
				else if(reader.GetFieldType(i) == typeof(Int32))
				{
					fields.Add(new Field{Value = reader.GetInt32(i).ToString()});
				}
				else if(reader.GetFieldType(i) == typeof(Int64))
				{
					fields.Add(new Field{Value = reader.GetInt64(i).ToString()});
				}
				else if(reader.GetFieldType(i) == typeof(string))
				{
					try{
						fields.Add(new Field{Value = reader.GetString(i)});
					}catch(Exception){
						fields.Add(new Field{Value = "-"});
					}
				}
				else
				{
					Debug.LogError("[SQLObject : FillFields] Type " + reader.GetFieldType(i).Name + " from database " + database + " not treated. Ignoring.");
				}
			}
		}

		//Fills Meta information (name field and others)
		reader = Connection.ExecuteQuery("SELECT * FROM section where name = '" + database.Replace("'", "''") + "'");
		// This stays -1 when no section matches. With several matches, the last one wins.
		int sectionId = -1;
		while(reader.Read()){
			sectionId = reader.GetInt16(0);
		}
		reader = Connection.ExecuteQuery("SELECT * FROM subtitlesSection where idSection = '" + sectionId + "'");
		int count = 0;
		try
		{
	        // Captions apply by position: the n-th caption row updates fields[n]. Field is a
	        // struct, so the modified copy is written back. Extra caption rows beyond the fields
	        // raise an exception that is logged, and later updates stop.
	        while (reader.Read())
			{
				Field field = fields[count];
				field.Name = reader.GetString(2);
				field.IsMain = reader.GetInt16(3) == 1;
				try{
					// A caption without a readable base column gets -1, which keeps only the part
					// before any "|".
					field.Base = reader.GetInt16(4);
				}
				catch (Exception){
					field.Base = -1;
				}

				fields[count] = field;
				count++;
			}
		}
		catch(Exception e)
		{
			Debug.LogError("[CustomObject] Error initializing object: " + e.Message);
        }
		reader.Close();
	}

	//! @return Returns the id of the current table row.
	public int Id {
		get {
			if(fields.Count <= 0) return -1;

			// int.Parse throws when column 0 is not a whole number.
			return int.Parse(fields[0].Value);
		}
	}
	//! @return Returns the name caption of the current table row.
	public string Name {
		get {
			if(fields.Count <= 1) return string.Empty;

			return fields[1].Value;
		}
	}
	//! @return Returns the id and name of every row of the given Section.
	public static List<SQLReturn> GetAll(Section section){
		List<SQLReturn> toReturn = new List<SQLReturn>();
		var reader = Connection.ExecuteQuery("SELECT id, nome FROM '" + section.Name.Replace("'", "''") + "'");
		while(reader.Read()){
			//O id 0 é o padrão no SQL. Com isso não pegamos ele.
			if(reader.GetInt16(0) <= 0){
				continue;
			}
			toReturn.Add(new SQLReturn{id = reader.GetInt16(0), name = reader.GetString(1)});
		}
		return toReturn;
	}

	//! @return Returns a list of all the possible objects of current Section, optionally ordered by weight.
	public static List<SQLReturn> GetAllBase(Section section, bool orderByWeight = true){
		List<SQLReturn> toReturn = new List<SQLReturn>();
		// The weight column is selected even when not ordering by it, so the table needs one
		// either way.
		var reader = Connection.ExecuteQuery("SELECT id, nome, weight FROM '" + section.Name.Replace("'", "''") + "'" + (orderByWeight ? " order by weight asc" : string.Empty));
		while(reader.Read()){
			//O id 0 é o padrão no SQL. Com isso não pegamos ele.
			if(reader.GetInt16(0) <= 0){
				continue;
			}
			toReturn.Add(new SQLReturn{id = reader.GetInt16(0), name = reader.GetString(1)});
		}
		return toReturn;
	}
}
