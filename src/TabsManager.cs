using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The column tabs above the list: one tab per main column of the open section, showing its
/// caption, the width shared equally. The rows place their cells under the tabs.
/// </summary>
public class TabsManager : Singleton<TabsManager>
{
    public Text tabPrefab;

    private List<Text> tabs = new List<Text>();

    public void SetTabs(Section section)
    {
        foreach (Text tab in tabs)
        {
            Destroy(tab.gameObject);
        }
        tabs.Clear();
        if (!section.IsTable())
        {
            return;
        }

        foreach (Field column in section.sectionFieldsName)
        {
            if (column.IsMain)
            {
                Text tab = Instantiate(tabPrefab, transform);
                tab.text = column.Name;
                tabs.Add(tab);
            }
        }

        for (int i = 0; i < tabs.Count; i++)
        {
            RectTransform tabRect = tabs[i].GetComponent<RectTransform>();
            tabRect.sizeDelta = new Vector2(GetColumnSize(i), ((RectTransform)transform).rect.height);
            tabRect.anchoredPosition = new Vector2(GetColumnHorizontalPosition(i), 0f);
        }
    }

    public static float GetColumnSize(int column)
    {
        return ((RectTransform)Instance.transform).rect.width / System.Math.Max(1, Instance.tabs.Count);
    }

    /// <summary>
    /// The x of the centre of column i, from the centre of the tabs.
    /// </summary>
    public static float GetColumnHorizontalPosition(int column)
    {
        return -((RectTransform)Instance.transform).rect.width / 2f + GetColumnSize(column) * (column + 0.5f);
    }
}
