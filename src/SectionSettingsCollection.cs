/*
 * Persists per-section settings, the last section id and a one-time homebrew warning flag as an
 * Option saved to the persistent data path. Each section is matched by Id, and its entry is
 * created on first lookup, so any query or change works for a new section. The fold, filter and
 * warning setters save the whole collection right after each change.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SectionSettingsCollection : Option
{
    public int lastSectionID;
    public bool hasWarnedPlayerAboutHomebrewSection;
    public List<SectionSetting> _SectionSetting;

    private List<SectionSetting> SectionSetting
    {
        get
        {
            if (_SectionSetting == null)
            {
                _SectionSetting = new List<SectionSetting>();
            }
            return _SectionSetting;
        }
        set { _SectionSetting = value; }
    }

    public bool IsItemUnfolded(Section section, int id)
    {
        return GetSectionSettings(section).IsItemUnfolded(id);
    }

    public List<int> GetUnfoldedItems(Section section)
    {
        return GetSectionSettings(section).itemsFoldStatus;
    }

    public SectionSetting.FilterSettings GetFilterSettings(Section section)
    {
        return GetSectionSettings(section).filterSettings;
    }

    public void SetItemFoldStatus(Section section, int id, bool status)
    {
        GetSectionSettings(section).SetItemFoldStatus(id, status);
        Save<SectionSettingsCollection>(false);
    }

    public void SetFilterSearchString(Section section, string value)
    {
        GetSectionSettings(section).SetFilterSearchString(value);
        Save<SectionSettingsCollection>(false);
    }

    public void SetFilterUnfold(Section section, bool value)
    {
        GetSectionSettings(section).SetFilterUnfold(value);
        Save<SectionSettingsCollection>(false);
    }

    public void SetPlayerHasBeenWarnedAboutHomebrewSection()
    {
        hasWarnedPlayerAboutHomebrewSection = true;
        Save<SectionSettingsCollection>(false);
    }

    private SectionSetting GetSectionSettings(Section section)
    {
        // An entry is added when no Id matches; the lookup then returns the first entry with that
        // Id.
        if (SectionSetting.FindAll(a => a.section.Id == section.Id).Count <= 0)
        {
            AddNewSectionKey(section);
        }
        return SectionSetting.Find(a => a.section.Id == section.Id);
    }

    private SectionSetting AddNewSectionKey(Section section)
    {
        SectionSetting newSetting = new SectionSetting(section);
        SectionSetting.Add(newSetting);
        return newSetting;
    }

    public void SetLastSection(int section)
    {
        // Unlike the other setters this does not save; the value is written by the next save of
        // the collection.
        lastSectionID = section;
    }

    public Section GetLastSection()
    {
        // Only the id is stored, so a new Section is built from it on each call.
        return new Section(lastSectionID);
    }
}
