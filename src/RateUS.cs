using UnityEngine;

public class RateUS : MonoBehaviour
{

    string str;
    public void OpenUrl()
    {
        string hashtag = string.Empty;
        
            // The store identifier passed to the store page opener.
            hashtag = ("YOUR_BUNDLE_ID");
        

        AppstoreHandler.OpenAppInStore(hashtag);
    }
}
