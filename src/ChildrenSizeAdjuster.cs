/*
 * Sizes each direct child RectTransform to a percentage of a reference rectangle's width and/or
 * height. Awake picks the reference: sizeReference if set, otherwise the component's own
 * RectTransform. Sizes are recalculated on enable and, with ContinuousUpdate, on every
 * FixedUpdate.
 */
using UnityEngine;


public class ChildrenSizeAdjuster : MonoBehaviour {
	public RectTransform sizeReference;
	public bool ContinuousUpdate;
	public bool resizeWidth;
	public float widthPercentage;
	public bool resizeHeight;
	public float heightPercentage;

	private RectTransform rectTransform;
	private Vector2 originalCellSize;
	private Vector2 lastKnownSize;
	private float lastKnownHeight;
	private float lastKnownWidth;

	void Awake ()
	{
		if(sizeReference == null){
			rectTransform = GetComponent<RectTransform>();
		} else {
			rectTransform = sizeReference;
		}
	}

	void OnEnable()
	{
		UpdateCellSize();
	}

	void FixedUpdate()
	{
		if(ContinuousUpdate)
		{
			UpdateCellSize(true);
		}
	}

	public void UpdateCellSize(bool forceUpdate = false)
	{
		if(!forceUpdate){
			// Skips the work when neither percentage nor the reference size has changed since the
			// last run; FixedUpdate passes true to bypass this check.
			if(lastKnownHeight == heightPercentage && lastKnownWidth == widthPercentage && rectTransform.rect.width == lastKnownSize.x && rectTransform.rect.height == lastKnownSize.y)
			{
				return;
			}
		}

		lastKnownHeight = heightPercentage;
		lastKnownWidth = widthPercentage;

		Vector2 newCellSize;
		if(resizeWidth)
		{
			newCellSize.x = rectTransform.rect.width * (widthPercentage / 100f);
		}
		else{
			newCellSize.x = originalCellSize.x;
		}
		if(resizeHeight)
		{
			newCellSize.y = rectTransform.rect.height * (heightPercentage / 100f);
		}
		else{
			newCellSize.y = originalCellSize.y;
		}

		lastKnownSize.x = rectTransform.rect.width;
		lastKnownSize.y = rectTransform.rect.height;

		Vector2 size;
		foreach (Transform child in transform)
		{
			size = child.GetComponent<RectTransform>().sizeDelta;
			if(resizeWidth)
			{
				// Example: a reference 400 wide with widthPercentage 25 gives each child a
				// sizeDelta.x of 100. An axis that is not resized keeps the child's current value.
				size.x = rectTransform.rect.width * (widthPercentage / 100f);
			}
			if(resizeHeight)
			{
				size.y = rectTransform.rect.height * (heightPercentage / 100f);
			}
			child.GetComponent<RectTransform>().sizeDelta = size;
		}
	}
}
