/*
 * Opens this app's page in the store through AppstoreHandler when OpenUrl is called.
 */
using UnityEngine;

public class RateUS : MonoBehaviour
{
    public void OpenUrl()
    {
        AppstoreHandler.OpenAppInStore("YOUR_BUNDLE_ID");
    }
}
