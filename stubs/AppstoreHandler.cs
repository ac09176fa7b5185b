// Stand-in for the store-page plug-in (AppstoreHandler): on a phone it opens the app's page in
// the store; here it only logs which app's store page is opened.
using UnityEngine;

public static class AppstoreHandler
{
    public static void OpenAppInStore(string appId)
    {
        Debug.Log("Store page opened for " + appId);
    }
}
