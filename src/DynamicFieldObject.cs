using System.Collections.Generic;
using System;
using UnityEngine;
using System.Data.Common;

//! @details This class is created to make a more straighfroward creation of fields, instead of using the CustomObject.
//! It is an extension that doesn't have many differences from CustomObject, to be fair.
public class DynamicFieldObject : CustomObject {
	public int Weight;
	public bool HasWeight;

	/// <summary>
	/// The empty CustomObject constructor runs first. Fields are filled the same way but get no
	/// captions or bases.
	/// </summary>
	public DynamicFieldObject(string database, int id){
		Section = new Section(database);

		//Fills Database Row
		this.database = database;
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

		LoadWeight(database, id);
		reader.Close();
	}

	private void LoadWeight(string baseSection, int fieldID){
		DbDataReader reader = Connection.ExecuteQuery("PRAGMA table_info('" + baseSection.Replace("'", "''") + "')");
		// These are reset before the lookup, so a table without a weight column reports 0 and
		// false.
		Weight = 0;
		HasWeight = false;
		try{
			while (reader.Read()) {
				if (reader.GetString (1) == "weight") {
					DbDataReader readerWeight = Connection.ExecuteQuery ("SELECT weight FROM '" + baseSection.Replace("'", "''") + "' where id = '" + fieldID + "'");
					while (readerWeight.Read ()) {
						// Unlike Field, HasWeight is set only when a matching row exists, not just
						// when the column does.
						HasWeight = true;
						// The weight is read as a 32-bit integer, the size of Weight. Failures are
						// swallowed and leave the values reached so far.
						Weight = readerWeight.GetInt32 (0);
					}
				}
			}
		}
		catch(Exception){
		}
	}
}
