using UnityEngine;
using UnityEngine.UI;

//! Static class to provide new methods to the RectTransform object.
public static class RendererExtensions 
{
    //! @param rectTransform The rectangle or area which the camera will check.
    //! @param camera The camera used to render.
    //! @return Returns the number of intersected corners of the rectangle.
    private static int CountCornersVisibleFrom(this RectTransform rectTransform, Camera camera) {
        // This is the pixel rectangle of the whole screen. Corners are tested against it after
        // projection.
        Rect screenBounds = new Rect(0f, 0f, Screen.width, Screen.height); // Screen space bounds (assumes camera renders across the entire screen)
        
        // GetWorldCorners fills exactly four entries: bottom-left, top-left, top-right,
        // bottom-right.
        Vector3[] objectCorners = new Vector3[4];
        rectTransform.GetWorldCorners(objectCorners);

        int visibleCorners = 0;
        Vector3 tempScreenSpaceCorner; // Cached
        for (var i = 0; i < objectCorners.Length; i++) 
        {
            tempScreenSpaceCorner = camera.WorldToScreenPoint(objectCorners[i]); // Transform world space position to screen space
            // Passing the Vector3 to Contains keeps only x and y, so depth is not checked.
            if (screenBounds.Contains(tempScreenSpaceCorner)) // If the corner is inside the screen
            {
               visibleCorners++;
            }
        }

        return visibleCorners;
    }
    //! @param rectTransform The rectangle or area which the camera will check.
    //! @param camera The camera used to render.
    //! @return Check if all the 4 bounds of the rectangle are visible in the camera's screen.
    public static bool IsFullyVisibleFrom(this RectTransform rectTransform, Camera camera) {
        return CountCornersVisibleFrom(rectTransform, camera) == 4;
    }
    //! @param rectTransform The rectangle or area which the camera will check.
    //! @param camera The camera used to render.
    //! @return Check if half of the bounds of the rectangle are visible in the camera's screen.
    public static bool IsHalfVisibleFrom(this RectTransform rectTransform, Camera camera) {
        // This needs exactly two corners. A rectangle with three or four corners on screen returns
        // false.
        return CountCornersVisibleFrom(rectTransform, camera) == 2;
    }
    //! @param rectTransform The rectangle or area which the camera will check.
    //! @param camera The camera used to render.
    //! @return Check if any of the bounds of the rectangle are visible in the camera's screen.
    public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera) {
        // One corner is enough. With none, a rectangle larger than the screen in either
        // dimension still counts, since it can span the view with every corner off screen.
        bool visible = CountCornersVisibleFrom(rectTransform, camera) >= 1;
        if (!visible){
            if(rectTransform.rect.height > Screen.height || rectTransform.rect.width > Screen.width){
                visible = true;
            }
        }
        return visible;
    }
}
