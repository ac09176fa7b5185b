/*
 * Sizes a UI element's RectTransform to a percentage of its parent's rect, with each axis set on
 * its own, both in play mode and in the editor. Each Update refreshes the cached parent and, when
 * ContinuousUpdate is set, calls DoUpdate, which initializes if needed and writes the size into
 * sizeDelta.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PercentageSizeAdjuster : MonoBehaviour
{
	public bool adjustWidth;
	public float percentageX;
	public bool adjustHeight;
	public float percentageY;
	
	public bool ContinuousUpdate = true;
	
	// ============================================================

	private RectTransform rectTransform; // Self RectTransform
	private RectTransform parent; // Parent RectTransform
	
	private Vector2 newSize;
	
	// ============================================================
	
	// Unity_Event_Start
	void Start()
	{
		Initialize();
	}

	private void Initialize()
	{
		if(rectTransform != null) return;
		
		rectTransform = GetComponent<RectTransform>();
		CheckParentHood();
	}
	
	// Unity_Event_Update
	void Update()
	{
		CheckParentHood();
		
		if(ContinuousUpdate)
		{
			DoUpdate();
		}
	}
	
	private void CheckParentHood()
	{
		// Refreshes the cached parent whenever the object has been moved under a different parent.
		if(parent == null || transform.parent != parent.transform)
		{
			parent = transform.parent.GetComponent<RectTransform>();
		}
	}
	
	// ================================
	public void DoUpdate()
	{
		Initialize();
		
		// Axes that are not adjusted keep their current size.
		newSize.x = rectTransform.rect.width;
		newSize.y = rectTransform.rect.height;
		
		if(adjustWidth)
		{
			// Percentages use a 0 to 100 scale, so 50 on a 400-wide parent gives 200.
			newSize.x = parent.rect.width * (percentageX / 100);
		}
		
		if(adjustHeight)
		{
			newSize.y = parent.rect.height * (percentageY / 100);
		}
		
		rectTransform.sizeDelta = newSize;
	}
}
