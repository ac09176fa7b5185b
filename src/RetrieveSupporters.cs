/*
 * Downloads a plain-text list of supporter names when the object starts, one name per line. Blank
 * lines and lines starting with "//" or "#" are dropped. Each remaining name goes into a Text
 * copied from namePrefab under grid, after the grid's old children are removed. If no names
 * remain, the label is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using UnityEngine;
using UnityEngine.UI;

public class RetrieveSupporters : MonoBehaviour
{		
    public GameObject namePrefab;
    public Transform grid;
    private Text label;
    
    private GameObject aux;
    private RectTransform[] gridChildren;
    
    private void Start()
    {
        label = this.GetComponent<Text>();
        this.Check();
    }

    // Retrieve the names on txt
    private void Check()
    {
        string WebsiteContents = string.Empty;
        // Offline, or with the site down, there are no names and the label is hidden.
        try
        {
            // DownloadString blocks the main thread until it returns or throws.
            WebsiteContents = new WebClient().DownloadString("http://www.studio.example/OldDragonCompendium/supporters.txt");
        }
        catch (WebException)
        {
        }
       // Splitting on "\r" and "\n" separately, with empty entries removed, handles both line
       // endings, so "a\r\nb" gives ["a", "b"].
       List<string> names = new List<string>(WebsiteContents.Split(new string[] {"\r", "\n" }, StringSplitOptions.RemoveEmptyEntries));
        names = names.Where(line => !(line.StartsWith("//") || line.StartsWith("#"))).ToList();
       
        if (names.Count > 0)
        {
            label.text = "Hall dos Apoiadores";
            ClearSupporters();

            foreach(string line in names)
            {
                Instantiate(namePrefab, grid).GetComponent<Text>().text = line;
            }
        }
        else
        {
            label.gameObject.SetActive(false);
            label.text = string.Empty;
        }
    }
    
    private void ClearSupporters()
    {
        gridChildren = grid.GetComponentsInChildren<RectTransform>();
        for(int i = 0; i < gridChildren.Length; i++)
        {
            // GetComponentsInChildren includes the grid's own RectTransform, which is skipped so
            // that only its descendants are destroyed.
            if (gridChildren[i] == grid)
                continue;
            Destroy(gridChildren[i].gameObject);
        }
    }

}
