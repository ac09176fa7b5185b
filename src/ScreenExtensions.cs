using UnityEngine;

//! Extends the Screen. Can be used as ScreenExtensions.IsTablet().
public static class ScreenExtensions {
    //! @return Returns the size of the screen diagonal.
    public static float DiagonalInchesSize() {
        // Pixels divided by dots per inch give inches. 1080 x 1920 at 440 dpi is about 2.45 x
        // 4.36, a diagonal of about 5.0.
        float width = Screen.width / Screen.dpi;
        float height = Screen.height / Screen.dpi;
        float diagonalSize = Mathf.Sqrt( Mathf.Pow( width, 2f ) + Mathf.Pow( height, 2f ) );
        return diagonalSize;
    }

    //! @return Returns True if the device is a tablet, False if not.
    public static bool IsTablet()
    {
        // A density of 0 means the device does not report it; such a device is not a tablet.
        return Screen.dpi > 0 && DiagonalInchesSize() > 6.5f;
    }
}
