/*
 * Stores one section's display state: the ids of its unfolded items and its filter settings, with
 * helpers that keep the id list free of duplicates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public struct SectionSetting
{
    public Section section;
    public FilterSettings filterSettings;

    [SerializeField]
    List<int> m_foldStatus;
    
    /// <summary>
    /// FilterSettings is a class, so copies of this struct share the same filter object and see its
    /// changes.
    /// </summary>
    public SectionSetting(Section newSection)
    {
        section = newSection;
        m_foldStatus = new List<int>();
        filterSettings = new FilterSettings();
    }
    
    public List<int> itemsFoldStatus
    {
        get
        {
            // A struct made without this constructor has a null list, so the list is created on
            // first access.
            if (m_foldStatus == null)
            {
                m_foldStatus = new List<int>();
            }
            return m_foldStatus;
        }
        set { m_foldStatus = value; }
    }

    public bool IsItemUnfolded(int id)
    {
        if (itemsFoldStatus.Count <= 0) {return false;}
        return itemsFoldStatus.FindAll(a => a == id).Count > 0;
    }

    public void SetFilterUnfold(bool value)
    {
        filterSettings.showOnlyUnfoded = value;
    }
    
    public void SetFilterSearchString(string value)
    {
        filterSettings.searchString = value;
    }
    
    public void SetItemFoldStatus(int id, bool status)
    {
        // Unfolding adds the id only when it is absent, and folding removes every copy, so calling
        // either twice changes nothing more.
        if (status)
        {
            if (itemsFoldStatus.Count <= 0)
            {
                itemsFoldStatus.Add(id);
            }
            else if (itemsFoldStatus.FindAll(a => a == id).Count <= 0)
            {
                    itemsFoldStatus.Add(id);
            }
        }
        else
        {
            if (itemsFoldStatus.Count <= 0){return;}
            if (itemsFoldStatus.FindAll(a => a == id).Count > 0)
            {
                itemsFoldStatus.RemoveAll(a => a == id);
            }
        }
    }

    [Serializable]
    public class FilterSettings
    {
        public bool showOnlyUnfoded;
        public string searchString;
    }
}
