/*
 * Shows the application version in the attached Text as "Version {0}". It refreshes on start and
 * enable and, since it runs in edit mode, on every editor frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(Text))]
[ExecuteInEditMode]
public class VersionDebug : MonoBehaviour {
	const string display = "Version {0}";
	Text text;

	void Start()
	{
		UpdateVersion();
	}

	// Use this for initialization
	void Initialize () 
	{
		if(text == null)
		{
			text = GetComponent<Text>();
		}
	}
	
	void OnEnable()
	{
		UpdateVersion();
	}

	void Update () 
	{
		if(Application.isEditor)
		{
			UpdateVersion();
		}
	}
	
	void UpdateVersion()
	{
		Initialize();
		text.text = string.Format(display, Application.version);
	}
}
