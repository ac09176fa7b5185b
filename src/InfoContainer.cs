using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The unfolded part of a list row: each column of the record that is not a main column, as its
/// caption and value. The description is the last of them.
/// </summary>
public class InfoContainer : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Text linePrefab;

    private List<Text> lines = new List<Text>();

    public bool IsInitialized { get; private set; }

    public void Initialize(string database, int id)
    {
        foreach (Text line in lines)
        {
            Destroy(line.gameObject);
        }
        lines.Clear();

        CustomObject record = new CustomObject(database, id);
        // Column 0 is the id and the last one the deletable flag.
        for (int i = 1; i < record.fields.Count - 1; i++)
        {
            if (!record.fields[i].IsMain)
            {
                Text line = Instantiate(linePrefab, transform);
                line.text = record.fields[i].Name + ": " + record.fields[i].GetFormattedValue();
                lines.Add(line);
            }
        }
        IsInitialized = true;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        canvasGroup.alpha = 1f;
    }

    public void Hide()
    {
        canvasGroup.alpha = 0f;
        gameObject.SetActive(false);
    }
}
