/*
 * Builds the whole UI in code at start-up and then hands control to the touch-screen loop. Start
 * registers BuildScene as scene 0 once and loads it. BuildScene creates the canvas inactive and
 * adds every component, setting public fields, reflected private fields and persistent listeners.
 * It builds the pooled templates under an inactive holder and activates the canvas only at the
 * end. Small helpers keep each control to one line, and every node is sized and placed by its
 * anchored position relative to its parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene Unity would have loaded (the project's classes on GameObjects,
/// their fields and the listeners a scene stores wired, the prefabs for pooling), registers it as
/// build index 0 and runs the frame loop on the touch-screen commands read from standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Start must come first, so the scene exists before TouchScreen.Run begins reading
        // commands.
        Start();
        TouchScreen.Run(Console.In, Console.Out);
    }

    /// <summary>
    /// Loads scene 0, registering it first if needed.
    /// </summary>
    public static void Start()
    {
        // Registering only when no scene exists stops a second call from adding BuildScene again;
        // each call still loads scene 0.
        if (Engine.SceneCount == 0)
        {
            Engine.AddScene(BuildScene);
        }
        Engine.Load(0);
    }

    /// <summary>
    /// Ink is the colour every Label gets and the row's unselected text colour; Highlight is a
    /// selected row's background.
    /// </summary>
    static readonly Color Ink = new Color(0.1f, 0.1f, 0.1f);
    static readonly Color Highlight = new Color(0.55f, 0.15f, 0.1f);

    static GameObject Node(string name, Transform parent, float width, float height, float x = 0, float y = 0)
    {
        GameObject node = new GameObject(name);
        // Passing false keeps the local values, so the size and anchored position set below are
        // relative to the parent, not to the world.
        node.transform.SetParent(parent, false);
        RectTransform rect = (RectTransform)node.transform;
        rect.sizeDelta = new Vector2(width, height);
        rect.anchoredPosition = new Vector2(x, y);
        return node;
    }

    static T Add<T>(GameObject node) where T : Component
    {
        return node.AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text, float width = 900, float height = 60, float x = 0, float y = 0)
    {
        Text label = Add<Text>(Node(name, parent, width, height, x, y));
        label.text = text;
        label.color = Ink;
        return label;
    }

    static Button MakeButton(string name, Transform parent, string label, float x, float y, float width = 240, float height = 90)
    {
        Button button = Add<Button>(Node(name, parent, width, height, x, y));
        // A null label gives a bare button. Any other string, even an empty one, adds a "Label"
        // child that fills the button, and BuildPopUp later finds that child at index 0.
        if (label != null)
        {
            Label("Label", button.transform, label, width, height);
        }
        return button;
    }

    static InputField MakeInput(string name, Transform parent, string text, float x, float y, float width = 600)
    {
        // Input fields are always 90 high; only the width can be chosen, 600 by default.
        InputField field = Add<InputField>(Node(name, parent, width, 90, x, y));
        field.text = text;
        return field;
    }

    static CanvasGroup Group(GameObject node, float alpha = 1f)
    {
        // Groups are opaque unless an alpha is given; the shadows and the folded containers below
        // pass 0 so they start invisible.
        CanvasGroup group = Add<CanvasGroup>(node);
        group.alpha = alpha;
        return group;
    }

    static Sprite Blank(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// Sets a serialized private field, as a scene file does.
    /// </summary>
    static void SetSerialized(object target, string field, object value)
    {
        // Only non-public instance fields are searched. If the name matches none of them, GetField
        // returns null and SetValue throws a NullReferenceException.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// A window sliding over the list: a shadow and a container.
    /// </summary>
    static T Window<T>(string name, Transform parent, out CanvasGroup shadow, out RectTransform container) where T : WindowController
    {
        // The window node covers the full 1080 by 1920 area and has an opaque CanvasGroup. Its
        // shadow starts at alpha 0, and the 1000 by 1600 container holds the controls. Both come
        // back through out parameters because each caller assigns them to its own fields.
        GameObject node = Node(name, parent, 1080, 1920);
        Group(node);
        T window = Add<T>(node);
        shadow = Group(Node("Shadow", node.transform, 1080, 1920), 0f);
        container = (RectTransform)Node("Container", node.transform, 1000, 1600).transform;
        return window;
    }

    static void BuildScene()
    {
        Add<Camera>(new GameObject("Main Camera"));
        GameObject prefabs = new GameObject("Prefabs");
        // Templates live under this inactive holder, so their components stay dormant and never
        // appear on screen.
        prefabs.SetActive(false);
        GameObject canvas = new GameObject("Canvas");
        // The canvas stays inactive until everything is wired, so Awake and Start of its
        // components run with their references set; MainWindow.Awake, for one, reads mainList.
        canvas.SetActive(false);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        // With the size set to the screen and the position at half of it, the canvas centre lies
        // at the screen centre; for example, 1080 by 1920 puts it at (540, 960).
        canvas.transform.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Transform root = canvas.transform;

        GameObject managers = Node("Managers", root, 0, 0);
        Add<AppController>(managers);
        Add<Connection>(managers);
        Add<IAP>(managers);
        // Kept in a local because its private prefab list is set at the end.
        PoolingController pool = Add<PoolingController>(Node("Pool", root, 0, 0));

        GameObject background = Node("Background", root, 1080, 1920);
        Add<Image>(background);
        BackgroundRotator rotator = Add<BackgroundRotator>(background);
        // The rotator gets one sprite for portrait and one for widescreen; each sprite carries
        // only a name.
        rotator.portaitVersion = Blank("fundo-retrato");
        rotator.widescreenVersion = Blank("fundo-paisagem");

        // The main window: header, list and the windows that slide over it.
        GameObject mainNode = Node("MainWindow", root, 1080, 1920);
        MainWindow mainWindow = Add<MainWindow>(mainNode);
        // The header is 140 high at y 890, so its top edge is at 890 + 70 = 960, half of 1920: it
        // sits at the top of the area.
        GameObject header = Node("Header", mainNode.transform, 1080, 140, 0, 890);
        mainWindow.headerTitle = Label("Title", header.transform, string.Empty, 500, 100);
        // Kept in a local so the side menu, built later, can take it as its open button.
        Button menuButton = MakeButton("MenuButton", header.transform, "Menu", -420, 0);
        mainWindow.addButton = MakeButton("AddButton", header.transform, "+", 300, 0, 100);
        mainWindow.editButton = MakeButton("EditButton", header.transform, "Editar", 420, 0, 200);

        CanvasGroup shadow;
        RectTransform container;
        // The list fills the rest of the area: 1780 high at y -70, it spans -960 to 820 and meets
        // the header's lower edge at 820.
        GameObject listNode = Node("MainList", mainNode.transform, 1080, 1780, 0, -70);
        Group(listNode);
        MainListController list = Add<MainListController>(listNode);
        // RequestColor alternates the rows between these two colours by sibling index.
        list.evenRowColor = Color.white;
        list.oddRowColor = new Color(0.92f, 0.9f, 0.85f);
        GameObject toggleNode = Node("OnlyUnfolded", listNode.transform, 400, 80, -300, 820);
        list.onlyUnfoldedToggle = Add<Toggle>(toggleNode);
        Label("Label", toggleNode.transform, "Apenas abertos", 400, 80);
        list.searchField = MakeInput("Busca", listNode.transform, string.Empty, 250, 820);
        list.tabs = Add<TabsManager>(Node("Tabs", listNode.transform, 1000, 60, 0, 740));
        // The tab template lives in the inactive holder, not under the tabs.
        list.tabs.tabPrefab = Label("Tab", prefabs.transform, string.Empty, 200, 60);
        FoldableGridLayout grid = Add<FoldableGridLayout>(Node("Grid", listNode.transform, 1000, 1400, 0, 650));
        grid.adJustWidth = true;
        grid.widthPercentage = 100;
        grid.adJustHeight = true;
        grid.heightSize = 100;
        grid.searchWords = string.Empty;
        list.grid = grid;
        // Toggling and typing reach the grid directly, not through MainListController, which only
        // sets the toggle and field values.
        list.onlyUnfoldedToggle.onValueChanged.AddPersistentListener(grid.ShowOnlyUnfolded);
        list.searchField.onValueChanged.AddPersistentListener(grid.SetFilterWords);
        mainWindow.mainList = list;

        CreateObject createObject = Window<CreateObject>("CreateObject", mainNode.transform, out shadow, out container);
        createObject.movementSpeed = 6000;
        createObject.shadow = shadow;
        createObject.containerRectTransform = container;
        createObject.header = Label("Header", container, string.Empty, 900, 80, 0, 740);
        createObject.viewPort = Node("Viewport", container, 900, 1200).transform;
        createObject.Apply = MakeButton("Apply", container, "Aplicar", 250, -720);
        createObject.Cancel = MakeButton("Cancel", container, "Cancelar", -250, -720);
        // The attribute template puts a label, a value input and a dropdown, 300 wide each, at x
        // -300, 0 and 300, so they split the 900-wide row into thirds.
        GameObject attribute = Node("Attribute", prefabs.transform, 900, 120);
        Label("Label", attribute.transform, string.Empty, 300, 100, -300);
        Add<InputField>(Node("Valor", attribute.transform, 300, 100, 0));
        Add<Dropdown>(Node("Opcoes", attribute.transform, 300, 100, 300));
        createObject.attributePrefab = Add<CreateObjectAttribute>(attribute);
        mainWindow.createObject = createObject;

        // Each helper returns the controller that MainWindow.GetWindow hands out for its type.
        mainWindow.createSection = BuildCreateSection(mainNode.transform, prefabs.transform);
        mainWindow.credits = BuildCredits(mainNode.transform, prefabs.transform);
        mainWindow.donate = BuildDonate(mainNode.transform);

        // The side menu over the main window.
        GameObject menuNode = Node("SideMenu", root, 1080, 1920);
        Group(menuNode);
        SideMenu menu = Add<SideMenu>(menuNode);
        // The menu slides at 8000 units a second, faster than the windows' 6000.
        menu.movementSpeed = 8000;
        menu.openButton = menuButton;
        // A full-size container; SideMenu.Start takes its position as the shown one and derives
        // the hidden one from its width.
        menu.containerRectTransform = (RectTransform)Node("Container", menuNode.transform, 1080, 1920).transform;
        Transform menuContainer = menu.containerRectTransform;
        // The four buttons share the top line at y 880, at x -380, -60, 240 and 440.
        menu.editButton = MakeButton("EditSections", menuContainer, "Editar seções", -380, 880, 300);
        menu.newSectionButton = MakeButton("NewSection", menuContainer, "Nova seção", -60, 880, 300);
        menu.creditsButton = MakeButton("Credits", menuContainer, "Créditos", 240, 880);
        menu.donateButton = MakeButton("Donate", menuContainer, "Doar", 440, 880, 140);
        menu.content = Node("Content", menuContainer, 1000, 1600, 0, -60).transform;

        // Added after the side menu, the pop-up is the canvas's last child, so in Unity's sibling
        // order it draws over everything else.
        BuildPopUp(root);

        // The pool's private prefab list is set by reflection before activation. Its templates are
        // the list row, the table cell and the side menu entry; MainListController and SideMenu
        // request rows and entries through PoolingController.RequestObject.
        SetSerialized(pool, "PrefabObjects", new List<GameObject>
        {
            BuildRow(prefabs.transform),
            BuildContentText(prefabs.transform),
            BuildSideMenuEntry(prefabs.transform)
        });

        canvas.SetActive(true);
    }

    static CreateSectionMainController BuildCreateSection(Transform parent, Transform prefabs)
    {
        CanvasGroup shadow;
        RectTransform container;
        CreateSectionMainController window = Window<CreateSectionMainController>("CreateSection", parent, out shadow, out container);
        window.movementSpeed = 6000;
        window.shadow = shadow;
        window.containerRectTransform = container;
        Label("SectionNameLabel", container, "Nome da seção", 300, 90, -350, 700);
        window.SectionName = MakeInput("SectionName", container, string.Empty, 150, 700);
        Transform columns = Node("Columns", container, 900, 1200).transform;
        window.ColumnsViewPort = columns;

        // The first two columns are fixed: the name column, marked as the main field and with its
        // input kept as NameInputField, and the description column.
        CreationColumnObject nameColumn = Add<CreationColumnObject>(Node("NameColumn", columns, 900, 100));
        nameColumn.isMainField = true;
        window.NameInputField = MakeInput("NameInputField", nameColumn.transform, "Nome", 0, 0);
        Add<CreationColumnObject>(Node("DescriptionColumn", columns, 900, 100));
        // GetChild(1) is the description column only because the name column was added first;
        // inserting a node before it would shift the index.
        MakeInput("DescriptionInputField", columns.GetChild(1), "Descrição", 0, 0);
        // The add-column container becomes the third child of the viewport, after the fixed
        // columns.
        GameObject addContainer = Node("AddColumnContainer", columns, 900, 100);
        window.AddColumnButton = MakeButton("AddColumn", addContainer.transform, "Adicionar coluna", 0, 0, 400);
        window.FinishCreating = MakeButton("Finish", container, "Concluir", 250, -720);
        window.CancelCreating = MakeButton("Cancel", container, "Cancelar", -250, -720);

        // ColumnField template: a name input, a type dropdown and up, down and remove buttons
        // along one 900-wide row.
        GameObject column = Node("Column", prefabs, 900, 100);
        MakeInput("ColumnName", column.transform, string.Empty, -250, 0, 400);
        Add<Dropdown>(Node("Tipo", column.transform, 200, 90, 50));
        CreationColumnObject columnObject = Add<CreationColumnObject>(column);
        columnObject.upArrow = MakeButton("Up", column.transform, "Subir", 200, 0, 100);
        columnObject.downArrow = MakeButton("Down", column.transform, "Descer", 300, 0, 100);
        // The remove button calls Delete on the CreationColumnObject of its own column.
        MakeButton("Remove", column.transform, "Remover", 400, 0, 100).onClick.AddPersistentListener(columnObject.Delete);
        window.ColumnField = column;
        return window;
    }

    static CreditsWindow BuildCredits(Transform parent, Transform prefabs)
    {
        CanvasGroup shadow;
        RectTransform container;
        CreditsWindow credits = Window<CreditsWindow>("Credits", parent, out shadow, out container);
        credits.movementSpeed = 6000;
        credits.shadow = shadow;
        credits.containerRectTransform = container;
        credits.CloseWindow = MakeButton("Close", container, "Fechar", 380, 740);
        Text supportersTitle = Label("Supporters", container, string.Empty, 900, 80, 0, 600);
        // RetrieveSupporters sits on the title label; its grid and its name template are set here.
        RetrieveSupporters supporters = Add<RetrieveSupporters>(supportersTitle.gameObject);
        supporters.grid = Node("SupportersGrid", container, 900, 600, 0, 200).transform;
        supporters.namePrefab = Label("SupporterName", prefabs, string.Empty, 900, 60).gameObject;
        Add<VersionDebug>(Node("Version", container, 900, 60, 0, -200));

        GameObject social = Node("Social", container, 900, 100, 0, -350);
        ChildrenSizeAdjuster adjuster = Add<ChildrenSizeAdjuster>(social);
        adjuster.resizeWidth = true;
        adjuster.widthPercentage = 30;
        string[] networks = { "Facebook", "Instagram", "Twitter" };
        for (int i = 0; i < networks.Length; i++)
        {
            // For i = 0, 1 and 2, the buttons land at x -300, 0 and 300.
            SocialButton socialButton = Add<SocialButton>(MakeButton(networks[i], social.transform, networks[i], -300 + 300 * i, 0).gameObject);
            // Enum.Parse turns the button name into the enum member, so each name in networks must
            // match a SocialButton.SocialNetwork member exactly, or it throws an
            // ArgumentException.
            socialButton.socialNetwork = (SocialButton.SocialNetwork)Enum.Parse(typeof(SocialButton.SocialNetwork), networks[i]);
        }
        Button rate = MakeButton("RateUs", container, "Avalie-nos", 0, -500, 400);
        // The click calls OpenUrl on the RateUS component added to this same button.
        rate.onClick.AddPersistentListener(Add<RateUS>(rate.gameObject).OpenUrl);
        Add<ResetButton>(MakeButton("Reset", container, "Restaurar padrões", 0, -650, 400).gameObject);
        return credits;
    }

    static DonateWindow BuildDonate(Transform parent)
    {
        CanvasGroup shadow;
        RectTransform container;
        DonateWindow donate = Window<DonateWindow>("Donate", parent, out shadow, out container);
        donate.movementSpeed = 6000;
        donate.shadow = shadow;
        donate.containerRectTransform = container;
        donate.CloseWindow = MakeButton("Close", container, "Fechar", 380, 740);
        Label("Title", container, "Apoie o aplicativo", 900, 80, 0, 600);
        GameObject amounts = Node("Amounts", container, 900, 150, 0, 300);
        Add<FilledGridLayout>(amounts);
        // Personalized is left out of the amount row and gets its own wider button.
        foreach (DonateType type in new[] { DonateType.One, DonateType.Seven, DonateType.Ten, DonateType.TwentyFive, DonateType.Fifty })
        {
            // The enum value gives both the name and the label; TwentyFive, for example, gives
            // "Donate25" and "R$ 25". All five are placed at (0, 0) under Amounts, which carries a
            // FilledGridLayout.
            Add<DonateButton>(MakeButton("Donate" + (int)type, amounts.transform, "R$ " + (int)type, 0, 0).gameObject).DonateType = type;
        }
        Add<DonateButton>(MakeButton("Personalized", container, "Personalizada", 0, 0, 400).gameObject).DonateType = DonateType.Personalized;
        return donate;
    }

    static void BuildPopUp(Transform root)
    {
        GameObject node = Node("PopUp", root, 1080, 1920);
        PopUpController popUp = Add<PopUpController>(node);
        popUp.movementSpeed = 8000;
        // The shadow starts transparent.
        popUp.Shadow = Group(Node("Shadow", node.transform, 1080, 1920), 0f);
        GameObject containerNode = Node("MainContainer", node.transform, 900, 700);
        Transform container = containerNode.transform;
        popUp.MainContainerRect = (RectTransform)container;
        popUp.Title = Label("Title", container, string.Empty, 800, 80, 0, 280);
        popUp.Description = Label("Description", container, string.Empty, 800, 400, 0, 50);
        // Both buttons pass an empty label rather than null, so each gets a Text child, which the
        // next line takes as child 0 for the label field.
        popUp.Button1 = MakeButton("Button1", container, string.Empty, -200, -280);
        popUp.Button1Label = popUp.Button1.transform.GetChild(0).GetComponent<Text>();
        popUp.Button2 = MakeButton("Button2", container, string.Empty, 200, -280);
        popUp.Button2Label = popUp.Button2.transform.GetChild(0).GetComponent<Text>();
        popUp.LoadingBase = Add<RawImage>(Node("Loading", container, 200, 200));
        popUp.LoadingDescription = Label("LoadingDescription", container, string.Empty, 800, 80, 0, -150);
    }

    /// <summary>
    /// A list row: the main columns, the unfolded details and the edit strip.
    /// </summary>
    static GameObject BuildRow(Transform prefabs)
    {
        GameObject row = Node("Row", prefabs, 1000, 100);
        // HideOnInvisible reads the row's CanvasGroup and RectTransform every frame, so the group
        // must exist; it starts opaque.
        Group(row);
        Add<HideOnInvisible>(row);
        Button button = Add<Button>(row);
        MainWindowContentButton content = Add<MainWindowContentButton>(row);
        // A click anywhere on the row goes to MainWindowContentButton.Click.
        button.onClick.AddPersistentListener(content.Click);
        content.selectedBackgroundColor = Highlight;
        content.selectedTextColor = Color.white;
        content.originalTextColor = Ink;
        content.unfoldSpeed = 3000;
        content.maskSlideSpeed = 3000;
        content.primaryInfoContainer = (RectTransform)Node("Primary", row.transform, 1000, 100).transform;
        Add<Image>(content.primaryInfoContainer.gameObject);
        GameObject details = Node("Details", row.transform, 1000, 100);
        content.hiddenInfoContainer = Add<InfoContainer>(details);
        // InfoContainer.Show and Hide switch this same group between 1 and 0, so the details start
        // hidden.
        content.hiddenInfoContainer.canvasGroup = Group(details, 0f);
        // Each detail line that InfoContainer.Initialize creates is a 50-high copy of this label.
        content.hiddenInfoContainer.linePrefab = Label("InfoLine", prefabs, string.Empty, 1000, 50);
        // The arrow sits at x 470, at the right end of the 1000-wide row; the separators at y -50
        // and 50 mark the row's bottom and top edges.
        content.FoldedArrow = Add<Image>(Node("Arrow", row.transform, 40, 40, 470));
        content.Separator = Add<Image>(Node("Separator", row.transform, 1000, 2, 0, -50));
        content.TopSeparator = Add<Image>(Node("TopSeparator", row.transform, 1000, 2, 0, 50));
        // The edit strip is 300 wide at x 350, so it covers x 200 to 500 at the row's right end.
        // RectMask2D clips the delete and edit buttons, 150 wide each at -75 and 75, to that rect.
        content.maskContainer = (RectTransform)Node("EditStrip", row.transform, 300, 100, 350).transform;
        Add<RectMask2D>(content.maskContainer.gameObject);
        Group(content.maskContainer.gameObject);
        content.deleteButton = MakeButton("Delete", content.maskContainer, "Apagar", -75, 0, 150);
        content.editButton = MakeButton("Edit", content.maskContainer, "Alterar", 75, 0, 150);
        return row;
    }

    static GameObject BuildContentText(Transform prefabs)
    {
        Text text = Label("Cell", prefabs, string.Empty, 200, 100);
        ContentTextScript cell = Add<ContentTextScript>(text.gameObject);
        cell.text = text;
        cell.selectedColor = Color.white;
        // The separator, 2 wide at x 100, lies on the right edge of the 200-wide cell.
        cell.separator = Add<Image>(Node("Separator", text.transform, 2, 100, 100));
        cell.expandIcon = MakeButton("Expand", text.transform, "Ver tudo", 0, -30, 150, 40);
        // The expand button starts inactive.
        cell.expandIcon.gameObject.SetActive(false);
        return text.gameObject;
    }

    /// <summary>
    /// A side menu entry: its label, icons, edit strip, the viewport of its children and the
    /// separator line.
    /// </summary>
    static GameObject BuildSideMenuEntry(Transform prefabs)
    {
        GameObject entry = Node("SideMenuEntry", prefabs, 1000, 100);
        Group(entry);
        Add<Image>(entry).color = Color.clear;
        Button button = Add<Button>(entry);
        SideMenuContentButton content = Add<SideMenuContentButton>(entry);
        button.onClick.AddPersistentListener(content.Click);
        content.text = Label("Label", entry.transform, string.Empty, 600, 100);
        content.unfoldSpeed = 6000;
        content.visualfadeSpeed = 30;
        content.maskSlideSpeed = 3000;
        content.tableIcon = Blank("tabela");
        content.categoryIcon = Blank("categoria");
        content.identifierIconLeft = Add<Image>(Node("IconLeft", entry.transform, 60, 60, -460));
        content.identifierIconRight = Add<Image>(Node("IconRight", entry.transform, 60, 60, 460));
        content.maskContainer = (RectTransform)Node("EditStrip", entry.transform, 300, 100, 350).transform;
        Add<RectMask2D>(content.maskContainer.gameObject);
        Group(content.maskContainer.gameObject);
        content.deleteButton = MakeButton("Delete", content.maskContainer, "Apagar", -75, 0, 150);
        content.editButton = MakeButton("Edit", content.maskContainer, "Alterar", 75, 0, 150);
        // The children viewport starts at alpha 0, not interactable and not blocking raycasts, so
        // a folded entry's children neither show nor take touches.
        content.childrenViewport = Group(Node("Children", entry.transform, 1000, 100), 0f);
        content.childrenViewport.interactable = false;
        content.childrenViewport.blocksRaycasts = false;
        // The line starts 0 wide at the entry's bottom edge, y -50, and its width is left to the
        // PercentageSizeAdjuster with adjustWidth on.
        GameObject line = Node("Line", entry.transform, 0, 2, 0, -50);
        Add<Image>(line);
        content.horizontalSeparatorLine = Add<PercentageSizeAdjuster>(line);
        content.horizontalSeparatorLine.adjustWidth = true;
        return entry;
    }
}
