using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sizes the cells of the grid so its children share the full width in one row and take the full
/// height.
/// </summary>
[RequireComponent(typeof(GridLayoutGroup))]
public class FilledGridLayout : MonoBehaviour
{
    private RectTransform rectTransform;
    private GridLayoutGroup gridLayoutGroup;
    private Vector2 m_LastKnownScreenSize;
    private Vector2 m_LastKnownMeScreenSize;
    private int childCount;

    void Start()
    {
        this.gridLayoutGroup = this.GetComponent<GridLayoutGroup>();
        this.rectTransform = this.GetComponent<RectTransform>();
    }
    
    void Update()
    {
        // Cells are recomputed only when the screen or this rect changes size, or the children
        // count changes, not every frame.
        if (this.HasUpdatedScreen())
        {
            this.UpdateChildren();
        }
    }

    /// <summary>
    /// Update children size depending on arrangement.
    /// </summary>
    private void UpdateChildren()
    {
        /*
         * If theres only one child the layout has no other choice but expand the whole grid.
         */
        if (this.transform.childCount == 1)
        {
            this.SetChildrenSize(this.rectTransform.rect.width, this.rectTransform.rect.height);
        }
        else
        {
            /*
             * This substraction is done because the grid divides the space between children
             * but also a spacing between them. Thus we have to take into account the spacing
             * quantity to divide how much space the children will have.
             */
            float adjustedWidth = this.rectTransform.rect.width - (this.gridLayoutGroup.spacing.x * (this.transform.childCount - 1));
            this.SetChildrenSize(adjustedWidth / this.transform.childCount, this.rectTransform.rect.height);
        }
    }

    private bool HasUpdatedScreen()
    {
        // Both screen size and own rect are tracked, since the rect can change without the screen
        // changing.
        bool updatedScreen = (this.m_LastKnownScreenSize.x != Screen.width || this.m_LastKnownScreenSize.y != Screen.height || this.m_LastKnownMeScreenSize.x != this.rectTransform.rect.width || this.m_LastKnownMeScreenSize.y != this.rectTransform.rect.height || this.childCount != this.transform.childCount);
        // Stored after comparing, so the first call reports a change because the stored sizes
        // start at zero.
        m_LastKnownScreenSize.Set(Screen.width, Screen.height);
        m_LastKnownMeScreenSize.Set(rectTransform.rect.width, rectTransform.rect.height);
        childCount = transform.childCount;
        return updatedScreen;
    }

    private void SetChildrenSize(Vector2 newSize)
    {
        this.gridLayoutGroup.cellSize = newSize;
    }

    private void SetChildrenSize(float newSizeX, float newSizeY)
    {
        this.SetChildrenSize(new Vector2(newSizeX, newSizeY));
    }
}
