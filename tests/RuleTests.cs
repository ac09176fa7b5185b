/*
 * Checks the building blocks the features rest on directly, without the touch screen. These are
 * the Connection query layer and its error state, string sanitizing, the settings file in plain
 * and encrypted form, the number and natural-order comparers, the two-key dictionary, tablet
 * detection and number formatting. Tests that touch the database or the data folder call App.Start
 * first, while the helper tests run without it. PopUpQueueTests advances frames by hand to check
 * that a message queued during loading waits for the overlay to close.
 */
using System;
using System.Collections;
using System.Data.Common;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the features rest on: the database layer, the settings file and the library calls.
/// </summary>
public class RuleTests
{
    [Fact]
    public void QueryRowsAreReadAfterTheReaderIsClosedWithConvertedValues()
    {
        App.Start();
        // :p0 is bound to the extra argument. The reader comes back already closed with its rows
        // read in advance, and its getters convert the stored long id to string or short.
        DbDataReader reader = Connection.ExecuteQuery("select id, name from section where parentSection = :p0 order by id", -1);
        Assert.True(reader.IsClosed);
        Assert.True(reader.Read());
        Assert.Equal(typeof(long), reader.GetFieldType(0));
        Assert.Equal("1", reader.GetString(0));
        Assert.Equal((short)1, reader.GetInt16(0));
        Assert.Equal("Regras", reader.GetString(1));
        Assert.True(reader.Read());
        Assert.Equal("Homebrew", reader.GetString(1));
    }

    [Fact]
    public void CreatingAnExistingTableSetsTableAlreadyExistsAndThrows()
    {
        App.Start();
        Assert.ThrowsAny<Exception>(() => Connection.ExecuteQuery("create table 'Armas' (id INTEGER)"));
        // The table-exists failure sets LastError, while the missing-table failure leaves it at
        // None.
        Assert.Equal(SQLError.TableAlreadyExists, Connection.LastError);
        Assert.ThrowsAny<Exception>(() => Connection.ExecuteQuery("select * from NoSuchTable"));
        Assert.Equal(SQLError.None, Connection.LastError);
    }

    [Fact]
    public void SanitizeStringKeepsWhatSQLiteReadsLiterallyAndDropsWhatWouldBreakAQuery()
    {
        // Backslash, % and _ pass through, single quotes become double quotes and the pipe is
        // dropped.
        Assert.Equal(@"a\b 50% _x ""q"" ab", Connection.SanitizeString(@"a\b 50% _x 'q' a|b"));
        Assert.Equal(string.Empty, Connection.SanitizeString(null));
    }

    [Fact]
    public void SettingsAreSavedAndLoadedPlainAndEncrypted()
    {
        App.Start();
        SectionSettingsCollection settings = new SectionSettingsCollection { lastSectionID = 3 };
        // These setters write the file themselves, so lastSectionID is already there before any
        // Save call.
        settings.SetPlayerHasBeenWarnedAboutHomebrewSection();
        settings.SetItemFoldStatus(new Section(2), 1, true);
        string file = Path.Combine(App.DataPath, "SectionSettingsCollection.xml");
        Assert.Contains("<lastSectionID>3</lastSectionID>", File.ReadAllText(file));
        SectionSettingsCollection plain = Option.Load<SectionSettingsCollection>();
        Assert.True(plain.hasWarnedPlayerAboutHomebrewSection);
        Assert.True(plain.IsItemUnfolded(new Section(2), 1));
        Assert.False(plain.IsItemUnfolded(new Section(3), 1));

        // Saving with the second flag encrypts the file, so a plain Load throws and only
        // Load(false, true) reads it back.
        settings.Save<SectionSettingsCollection>(false, true);
        Assert.DoesNotContain("lastSectionID", File.ReadAllText(file));
        Assert.Throws<InvalidOperationException>(() => Option.Load<SectionSettingsCollection>());
        SectionSettingsCollection decrypted = Option.Load<SectionSettingsCollection>(false, true);
        Assert.Equal(3, decrypted.lastSectionID);
        Assert.True(decrypted.IsItemUnfolded(new Section(2), 1));
        // With the first flag also set, the loaded lastSectionID is 2, not the saved 3.
        Assert.Equal(2, Option.Load<SectionSettingsCollection>(true, true).lastSectionID);
    }

    [Fact]
    public void NumericComparerOrdersNumbersAndReturnsTheOrderForText()
    {
        string[] numbers = { "2", "10", "1.5" };
        Array.Sort(numbers, new NumericComparer(OrderType.Ascending));
        Assert.Equal(new[] { "1.5", "2", "10" }, numbers);
        Array.Sort(numbers, new NumericComparer(OrderType.Descending));
        Assert.Equal(new[] { "10", "2", "1.5" }, numbers);
        // Text against a number gives -1 instead of throwing.
        Assert.Equal(-1, new NumericComparer(OrderType.Ascending).Compare("x", "1"));
    }

    [Fact]
    public void NaturalOrderComparesNumbersByValue()
    {
        string[] names = { "Nível 10", "nível 2", "Nível 1", "_Extra", "007", "7" };
        Array.Sort(names, new NaturalComparer(NaturalComparerOptions.None, NaturalComparerDirection.Ascending));
        // Case is ignored, so "nível 2" falls between Nível 1 and Nível 10; _Extra sorts first,
        // and "007" comes before "7".
        Assert.Equal(new[] { "_Extra", "007", "7", "Nível 1", "nível 2", "Nível 10" }, names);
        Assert.Equal(-1, StringLogicalComparer.Compare(null, string.Empty));
        // A string sorts before a longer string it prefixes, and null sorts before empty.
        Assert.Equal(-1, StringLogicalComparer.Compare("Item", "Item 2"));
    }

    [Fact]
    public void MultiKeyDictionaryIndexerAddsAndTwoKeyLookupDoesNot()
    {
        MultiKeyDictionary<string, int, string> dictionary = new MultiKeyDictionary<string, int, string>();
        Assert.False(dictionary.ContainsKey("a", 1));
        Assert.Empty(dictionary);
        // Indexing with one key creates the inner dictionary, so this assignment adds the entry,
        // whereas the two-key ContainsKey only looks.
        dictionary["a"][1] = "um";
        Assert.True(dictionary.ContainsKey("a", 1));
        Assert.False(dictionary.ContainsKey("a", 2));
        Assert.Equal("um", dictionary["a"][1]);
    }

    [Fact]
    public void ScreensOverSixAndAHalfInchesAreTablets()
    {
        UnityEngine.Screen.SetResolution(1080, 1920, true);
        Assert.False(ScreenExtensions.IsTablet());
        UnityEngine.Screen.SetResolution(2048, 2732, true);
        Assert.True(ScreenExtensions.IsTablet());
        // Restores the phone resolution for the tests that follow.
        UnityEngine.Screen.SetResolution(1080, 1920, true);
    }

    [Fact]
    public void FormatNumberTrimsZerosAndLeavesTextAlone()
    {
        Assert.Equal("9.5", ExtensionMethods.MyExtensions.FormatNumber("9.50"));
        Assert.Equal("1d8", ExtensionMethods.MyExtensions.FormatNumber("1d8"));
        // Each line break, whether \r\n or \n, becomes a single space.
        Assert.Equal("a b c", ExtensionMethods.MyExtensions.RemoveLineEndings("a\r\nb\nc"));
    }
}

/// <summary>
/// Drives PopUpController by frames to check that a message queued during loading waits for the
/// overlay.
/// </summary>
public class PopUpQueueTests
{
    [Fact]
    public void AMessageWaitsForTheLoadingOverlayToClose()
    {
        App.Start();
        // A one-argument message is shown and closed first, so nothing is pending when loading
        // starts.
        PopUpController.Show("Sem título.");
        TouchScreen.Frames(60);
        PopUpController.CloseInfo();
        TouchScreen.Frames(60);
        PopUpController.ShowLoading();
        PopUpController.Show("Aviso", "Depois do carregamento.", "Ok");
        TouchScreen.Frames(60);
        Assert.Contains("Carregando...", App.Screen());
        Assert.DoesNotContain("Depois do carregamento.", App.Screen());
        // Only after StopLoading and further frames does the queued message appear.
        PopUpController.StopLoading();
        TouchScreen.Frames(60);
        Assert.DoesNotContain("Carregando...", App.Screen());
        Assert.Contains("Aviso | Depois do carregamento. | [Ok]", App.Screen());
    }
}
