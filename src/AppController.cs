/*
 * Keeps one lazily loaded SectionSettingsCollection and exposes static accessors that forward each
 * section query or change to it, creating the scene component through Singleton on first use.
 * Option.Load reads the collection the first time any accessor touches it. Most setters in the
 * collection then write it back to the persistent data path themselves. Raising Save makes the
 * next Update write it with SaveOnBuild set, which writes only in the editor.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppController : Singleton<AppController> {

    SectionSettingsCollection _sectionSettingsCollection;

    public bool IsAllowedEditMode;
    
    public bool Save = false;

    private SectionSettingsCollection SectionSettingsCollection {
        get{
            // Load(false) reads the persistent copy, first copying it from Resources when no
            // persistent file exists; it can return null, in which case the next read tries to
            // load again.
            if (Instance._sectionSettingsCollection == null) {
                Instance._sectionSettingsCollection = Option.Load<SectionSettingsCollection>(false);
                }
            return Instance._sectionSettingsCollection;
        }
        set { Instance._sectionSettingsCollection = value; }
    }

    public void Update() {
        if (Save) {
            // Update uses the field, not the lazy property, so if nothing has loaded the settings
            // yet, an empty collection is created and written instead.
            if(_sectionSettingsCollection == null)
            {
                _sectionSettingsCollection = new SectionSettingsCollection();
            }
            _sectionSettingsCollection.Save<SectionSettingsCollection>(true);
            Save = false;
        }
    }

    public static bool HasWarnedPlayerAboutHomebrewSection()
    {
        return Instance.SectionSettingsCollection.hasWarnedPlayerAboutHomebrewSection;
    }

    public static bool IsItemUnfolded(Section section, int id)
    {
        return Instance.SectionSettingsCollection.IsItemUnfolded(section, id);
    }

    public static List<int> GetUnfoldedItems(Section section)
    {
        return Instance.SectionSettingsCollection.GetUnfoldedItems(section);
    }

    public static SectionSetting.FilterSettings GetFilterSettings(Section section)
    {
        return Instance.SectionSettingsCollection.GetFilterSettings(section);
    }

    public static Section GetLastSection()
    {
        return Instance.SectionSettingsCollection.GetLastSection();
    }

    public static void SetItemFoldStatus(Section section, int id, bool status)
    {
        Instance.SectionSettingsCollection.SetItemFoldStatus(section, id, status);
    }

    public static void SetFilterUnfold(Section section, bool value)
    {
        Instance.SectionSettingsCollection.SetFilterUnfold(section, value);
    }
    
    public static void SetFilterSearchString(Section section, string value)
    {
        Instance.SectionSettingsCollection.SetFilterSearchString(section, value);
    }

    public static void SetLastSection(int section)
    {
        Instance.SectionSettingsCollection.SetLastSection(section);
    }
    
    public static void PlayerHasBeenWarnedAboutHomebrewSection()
    {
        Instance.SectionSettingsCollection.SetPlayerHasBeenWarnedAboutHomebrewSection();
    }
}
