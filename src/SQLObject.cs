/*
 * Base type pairing a database name with a non-serialized, inspector-hidden field list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SQLObject{

    public string database;

	[NonSerialized]
	[HideInInspector]
	public List<Field> fields;

}
