/*
 * Exercises each user-visible feature end to end. Every test calls App.Start to open the scene,
 * mostly in a fresh temporary data folder, then drives it with text commands such as tap, type,
 * pick, toggle and size through App.Do, and reads the rendered lines back with App.Screen.
 * Persistence is checked two ways: App.Start(newData: false) reopens the scene on the same folder,
 * and Query reads the SQLite tables directly. App keeps the data path in a static field and the
 * assembly disables parallel test runs, so tests run one after another and each builds its own
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test per feature, through the start's scene and the touch-screen commands.
/// </summary>
public class FeatureTests
{
    /// <summary>
    /// Name of a bundled weapon whose row, once tapped, offers the Ver tudo full-text view that the
    /// list test opens and checks whole.
    /// </summary>
    const string LongName = "Arco Longo Composto de Madeira de Teixo com Cordas de Seda Élfica Trançada";

    /// <summary>
    /// Flattens a result into one string: fields are joined by commas and each row ends with a
    /// semicolon. For example, rows (1, a) and (2, b) give "1,a;2,b;", and no rows give the empty
    /// string that the deletion tests compare against.
    /// </summary>
    static string Query(string sql)
    {
        System.Data.Common.DbDataReader reader = Connection.ExecuteQuery(sql);
        StringBuilder rows = new StringBuilder();
        while (reader.Read())
        {
            // Each value is appended through its ToString, so commas inside a text value are not
            // escaped. Expected strings must be read against the known column list, as with the
            // Machado row, whose description itself holds a comma.
            for (int i = 0; i < reader.FieldCount; i++) rows.Append(reader.GetValue(i)).Append(i < reader.FieldCount - 1 ? "," : ";");
        }
        return rows.ToString();
    }

    /// <summary>
    /// A fresh folder receives the bundled database and settings file. The first screen shows the
    /// Armas table with its Menu, + and Editar buttons, the Homebrew and Regras categories, and an
    /// asterisk marking Armas as the current section.
    /// </summary>
    [Fact]
    public void StartCopiesTheBundledDataAndOpensOnTheLastSectionWithTheMenu()
    {
        App.Start();
        Assert.True(File.Exists(Path.Combine(App.DataPath, "database1.db")));
        Assert.True(File.Exists(Path.Combine(App.DataPath, "SectionSettingsCollection.xml")));
        string screen = App.Screen();
        Assert.Contains("Armas | [Menu] | [+] | [Editar]", screen);
        Assert.Contains("[Homebrew] | [Regras]", screen);
        Assert.Contains("[Armaduras] | [Armas] * | [Magias]", screen);
    }

    [Fact]
    public void SideMenuUnfoldsInNaturalOrderFoldsAndOpensATable()
    {
        App.Start();
        // Tapping a category unfolds its subsections in natural order, so Nível 10 comes after
        // Nível 2, and a second tap folds them again.
        App.Do("tap +", "type Nome Luz", "tap Aplicar", "tap Menu", "tap Magias");
        Assert.Contains("[Nível 1] | [Nível 2] | [Nível 10]", App.Screen());
        App.Do("tap Magias");
        Assert.DoesNotContain("Nível 2", App.Screen());
        App.Do("tap Magias", "tap Nível 2");
        string screen = App.Screen();
        Assert.Contains("Nível 2 | [Menu]", screen);
        Assert.Contains("Invisibilidade", screen);
        Assert.DoesNotContain("[Nova seção]", screen);
        App.Do("tap Menu");
        // Opening a subsection from the menu moves the asterisk to it and off Armas.
        Assert.Contains("[Nível 2] *", App.Screen());
        Assert.DoesNotContain("[Armas] *", App.Screen());
    }

    /// <summary>
    /// The list shows only the main columns, Nome and Dano, with " | " between cells and one row
    /// per line.
    /// </summary>
    [Fact]
    public void ListShowsMainColumnsAndALongValueWhole()
    {
        App.Start();
        Assert.Contains("Nome | Dano\nAdaga | 1d4\nEspada Longa | 1d8", App.Screen());
        Assert.DoesNotContain("[Ver tudo]", App.Screen());
        App.Do("tap " + LongName, "tap Ver tudo");
        Assert.Contains("Texto Completo | " + LongName + " | [Ok]", App.Screen());
        App.Do("tap Ok", "tap Menu", "tap Armaduras");
        // The Armaduras list ends with a Total row after its last item and offers no full-text
        // button.
        Assert.Contains("Cota de Malha | 4\nTotal | 6", App.Screen());
        Assert.DoesNotContain("[Ver tudo]", App.Screen());
    }

    [Fact]
    public void UnfoldedRowShowsItsDetailsAndStaysUnfoldedAfterARestart()
    {
        App.Start();
        App.Do("tap Adaga");
        // An unfolded row adds a details line with the non-main columns, and the distance keeps
        // its unit.
        Assert.Contains("Adaga | 1d4\nAlcance: 9 metros | Descrição: Uma lâmina curta, fácil de esconder.", App.Screen());
        App.Do("tap Menu", "tap Armaduras", "tap Menu", "tap Armas");
        Assert.Contains("Alcance: 9 metros", App.Screen());
        // Fold state is stored in the data folder, so the row stays unfolded across a section
        // switch and a reopen on the same folder; tapping it again folds it.
        App.Start(newData: false);
        Assert.Contains("Alcance: 9 metros", App.Screen());
        App.Do("tap Adaga");
        Assert.DoesNotContain("Alcance: 9 metros", App.Screen());
    }

    [Fact]
    public void FiltersAreKeptPerSectionAndAfterARestart()
    {
        App.Start();
        // Lowercase input matches "Espada Longa", so the search ignores case.
        App.Do("type Busca espada");
        Assert.DoesNotContain("Adaga", App.Screen());
        Assert.Contains("Espada Longa", App.Screen());
        // Typing Busca with no text clears the search. With Apenas abertos on, only the tapped
        // Adaga remains.
        App.Do("type Busca", "tap Adaga", "toggle Apenas abertos");
        Assert.Contains("Adaga", App.Screen());
        Assert.DoesNotContain("Espada Longa", App.Screen());
        App.Do("tap Menu", "tap Armaduras");
        // The toggle is kept per section, so Armaduras still shows it off.
        Assert.Contains("( ) Apenas abertos", App.Screen());
        Assert.Contains("Cota de Malha", App.Screen());
        App.Start(newData: false);
        App.Do("tap Menu", "tap Armas");
        Assert.Contains("(x) Apenas abertos", App.Screen());
        Assert.DoesNotContain("Espada Longa", App.Screen());
    }

    [Fact]
    public void AddedItemIsInsertedOnlyOnceItHasAName()
    {
        App.Start();
        App.Do("tap +");
        // Forces a window refresh and advances frames so the form's container can be checked for a
        // zero anchored position afterwards.
        MainWindow.RefreshWindow();
        TouchScreen.Frames(TouchScreen.FramesPerCommand);
        Assert.Equal(Vector2.zero, UnityEngine.Object.FindObjectOfType<CreateObject>().containerRectTransform.anchoredPosition);
        Assert.Contains("Alcance | Valor: [] | Opcoes: <metros> of metros | Toque | Pessoal", App.Screen());
        // Aplicar stays disabled while Nome is empty, and Execute reports that instead of tapping.
        Assert.StartsWith("not interactable", TouchScreen.Execute("tap Aplicar"));
        // The description mixes a comma, % and _, which must come back unchanged on screen and in
        // the table.
        App.Do("type Nome Machado", "type Dano 1d10", "type Alcance 12", "type Descrição Pesado, 50% mais_lento.");
        App.Do("tap Aplicar", "tap Machado");
        Assert.Contains("Machado | 1d10\nAlcance: 12 metros | Descrição: Pesado, 50% mais_lento.", App.Screen());
        // The new row takes id 4, and its distance is stored as the typed value and a unit number
        // joined by |, here "12|1".
        Assert.Equal("4,Machado,1d10,12|1,Pesado, 50% mais_lento.,1;", Query("select * from Armas where id = 4"));
    }

    [Fact]
    public void EditedItemComesFilledAndIsUpdated()
    {
        App.Start();
        // Editar gives each row its own buttons, addressed as "<name> / <button>".
        App.Do("tap +", "type Nome Martelo", "tap Aplicar", "tap Editar", "tap Martelo / Alterar");
        Assert.Contains("Alterar Martelo\nNome | Valor: [Martelo]", App.Screen());
        App.Do("type Nome Martelo de Guerra", "pick Alcance Toque", "type Descrição Esmaga.", "tap Aplicar");
        Assert.Contains("Martelo de Guerra | -", App.Screen());
        // Picking Toque leaves the distance value empty, so only "|2" is stored, and the empty
        // Dano cell is listed as "-".
        Assert.Equal("Martelo de Guerra,|2,Esmaga.;", Query("select nome, alcance, descrição from Armas where id = 4"));
    }

    [Fact]
    public void OnlyUserItemsCanBeDeletedAfterConfirming()
    {
        App.Start();
        App.Do("tap +", "type Nome Martelo", "tap Aplicar", "tap Editar");
        // Bundled rows such as Adaga get no Apagar button, so the tap finds nothing.
        Assert.StartsWith("nothing to tap", TouchScreen.Execute("tap Adaga / Apagar"));
        App.Do("tap Martelo / Apagar");
        Assert.Contains("Você deseja realmente apagar o item 'Martelo'?", App.Screen());
        App.Do("tap Sim");
        Assert.DoesNotContain("Martelo", App.Screen());
        Assert.Equal(string.Empty, Query("select * from Armas where nome = 'Martelo'"));
    }

    [Fact]
    public void NewSectionIsCheckedWrittenAndOpenedUnderHomebrew()
    {
        App.Start();
        // The first Concluir shows the Homebrew notice before the empty-name check runs.
        App.Do("tap Nova seção", "tap Concluir");
        Assert.Contains("Novas tabelas são sempre criadas dentro da categoria 'Homebrew'!", App.Screen());
        App.Do("tap Ok");
        Assert.Contains("É necessário digitar um nome para a categoria!", App.Screen());
        // A name already used by a section is refused.
        App.Do("tap Ok", "type SectionName Armas", "tap Concluir");
        Assert.Contains("Já existe uma seção com este nome.", App.Screen());
        App.Do("tap Ok", "type SectionName Poções", "tap Adicionar coluna", "tap Concluir");
        Assert.Contains("É necessário digitar um nome para cada coluna!", App.Screen());
        // Picking Distâncias as the type replaces the typed column name with Distâncias, as the
        // next assertion shows.
        App.Do("tap Ok", "type ColumnName Preço", "tap Adicionar coluna", "type ColumnName Alcance", "pick Tipo Distâncias");
        Assert.Contains("ColumnName: [Preço] | Tipo: <Texto> of Texto | Distâncias | [Descer] | [Remover]", App.Screen());
        // Descer swaps a column with the one below it, and the buttons follow position: the top
        // row offers Descer and the bottom row Subir.
        App.Do("tap Preço / Descer");
        Assert.Contains("ColumnName: [Distâncias] | Tipo: <Distâncias> of Texto | Distâncias | [Descer] | [Remover]\nColumnName: [Preço] | Tipo: <Texto> of Texto | Distâncias | [Subir] | [Remover]", App.Screen());
        // A repeated column name blocks the save, so no section row exists yet.
        App.Do("tap Adicionar coluna", "type ColumnName Preço", "tap Concluir");
        Assert.Equal(string.Empty, Query("select id from section where name = 'Poções'"));
        App.Do("tap Preço / Remover", "tap Concluir");
        Assert.Contains("Poções | [Menu]", App.Screen());
        Assert.Contains("Nome | Distâncias | Preço", App.Screen());
        App.Do("tap Menu");
        Assert.Contains("[Homebrew]\n[Poções] *\n[Regras]", App.Screen());
        Assert.Equal("10,Poções,1,0,0,8,0;", Query("select * from section where name = 'Poções'"));
        // The captions wrap the user columns between ID and Descrição; only the columns listed in
        // the table are main. The Distâncias column records a base of 9 and plain text columns
        // record -1.
        Assert.Equal("ID,0,-1;Nome,1,-1;Distâncias,1,9;Preço,1,-1;Descrição,0,-1;", Query("select name, isMain, idBase from subtitlesSection where idSection = 10"));
        // The row table uses lowercased column names and adds a deletable column at the end.
        Assert.Equal("id;nome;distâncias;preço;descrição;deletable;", Query("select name from pragma_table_info('Poções')"));
    }

    [Fact]
    public void EditedSectionComesFilledAndKeepsItsRows()
    {
        App.Start();
        App.Do("tap Nova seção", "type SectionName Poções", "tap Adicionar coluna", "type ColumnName Preço", "tap Concluir", "tap Ok");
        App.Do("tap +", "type Nome Cura", "type Preço 50", "type Descrição Fecha feridas.", "tap Aplicar");
        App.Do("tap Menu", "tap Editar seções", "tap Poções / Alterar");
        // Editing refills the form: Nome sits in its own field and only the user columns appear as
        // ColumnName rows.
        Assert.Contains("SectionName: [Poções]\nNameInputField: [Nome]\nColumnName: [Preço]", App.Screen());
        // The duplicate column blocks the save, so the Poções table and its row stay as they were.
        App.Do("tap Adicionar coluna", "type ColumnName Preço", "tap Concluir");
        Assert.Equal("1,Cura,50,Fecha feridas.,1;", Query("select * from Poções"));
        // Renaming the section and a column and adding Peso rebuilds the table as Elixires. The
        // existing row keeps its values, and the new Peso column is empty.
        App.Do("type ColumnName Peso", "type Preço preço", "type SectionName Elixires", "tap Concluir");
        Assert.Contains("Elixires | [Menu]", App.Screen());
        Assert.Contains("Nome | preço | Peso\nCura | 50 | -", App.Screen());
        Assert.Equal("1,Cura,50,,Fecha feridas.,1;", Query("select * from Elixires"));
        Assert.Equal(string.Empty, Query("select name from sqlite_master where name like 'Po%'"));
    }

    [Fact]
    public void DeletedSectionLosesItsRowTableAndCaptions()
    {
        App.Start();
        App.Do("tap Nova seção", "type SectionName Poções", "tap Adicionar coluna", "type ColumnName Preço", "tap Concluir", "tap Ok");
        App.Do("tap Menu", "tap Editar seções");
        // Bundled sections get no Apagar button in the section editor.
        Assert.StartsWith("nothing to tap", TouchScreen.Execute("tap Armas / Apagar"));
        App.Do("tap Poções / Apagar");
        Assert.Contains("Tem CERTEZA que deseja apagar a seção 'Poções'?", App.Screen());
        App.Do("tap Sim");
        Assert.DoesNotContain("Poções", App.Screen());
        Assert.DoesNotContain("Nome | Preço", App.Screen());
        // Three queries are concatenated so that one assertion checks the section row, its table
        // and its captions are all gone.
        Assert.Equal(string.Empty, Query("select id from section where id = 10") + Query("select name from sqlite_master where name = 'Poções'") + Query("select id from subtitlesSection where idSection = 10"));
        // The delete is repeated from the menu reopened over the credits window; once Fechar
        // closes credits, Elixires must be gone there too.
        App.Do("tap Menu", "tap Nova seção", "type SectionName Elixires", "tap Concluir", "tap Menu", "tap Créditos", "tap Menu", "tap Elixires / Apagar", "tap Sim", "tap Fechar");
        Assert.DoesNotContain("Elixires", App.Screen());
    }

    [Fact]
    public void CreditsShowTheServedSupportersAndTheVersion()
    {
        // A one-request HTTP server on a free loopback port answers with the bundled
        // supporters.txt.
        TcpListener site = new TcpListener(IPAddress.Loopback, 0);
        site.Start();
        Thread server = new Thread(() =>
        {
            using (TcpClient client = site.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                byte[] request = new byte[4096];
                // The request is read only to consume it; its content is not examined.
                stream.Read(request, 0, request.Length);
                byte[] body = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "supporters.txt"));
                // Content-Length and Connection: close tell the client where the body ends.
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }
        });
        server.Start();
        IWebProxy proxy = WebRequest.DefaultWebProxy;
        // Pointing the default WebRequest proxy at the local server sends the app's supporter
        // download there. The finally block restores the old proxy and stops the listener, even if
        // starting fails.
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)site.LocalEndpoint).Port);
        try
        {
            App.Start();
            App.Do("tap Créditos");
        }
        finally
        {
            WebRequest.DefaultWebProxy = proxy;
            site.Stop();
        }
        string screen = App.Screen();
        Assert.Contains("[Fechar] | Hall dos Apoiadores\nAna Souza | Bruno Lima | Carla Mendes\nVersion 1.0.0", screen);
        Assert.DoesNotContain("#", screen);
        App.Do("tap Fechar");
        Assert.DoesNotContain("Hall dos Apoiadores", App.Screen());
        Assert.Contains("Armas | [Menu]", App.Screen());
        // Credits opened directly through ChangeWindow must also close on Fechar, leaving no
        // Avalie-nos button on screen.
        MainWindow.ChangeWindow(WindowType.Credits);
        App.Do("tap Fechar");
        Assert.DoesNotContain("Avalie-nos", App.Screen());
    }

    [Fact]
    public void DonationsGoToTheStoreOrToPayPal()
    {
        // Captures the start log, which must hold exactly one successful store initialization
        // line.
        string log = App.Logged(() => App.Start());
        Assert.Single(log.Split('\n'), line => line.StartsWith("OnInitialized: PASS"));
        // Without an approval the purchase is declined, and the dialog shows the failure reason.
        App.Do("tap Doar", "tap R$ 7");
        Assert.Contains("Erro | Ocorreu um problema ao receber sua doação. Por favor, tente novamente. \n Erro: PaymentDeclined", App.Screen());
        // Approves only the next purchase, so the R$ 10 tap succeeds and closes the loading
        // overlay.
        UnityPurchasing.ApproveNextPurchase();
        App.Do("tap Ok", "tap R$ 10");
        Assert.Contains("Obrigado! | Doação recebida com sucesso!", App.Screen());
        Assert.DoesNotContain("Carregando...", App.Screen());
        App.Do("tap Demorou!", "tap Personalizada");
        Assert.Contains("Para fazer uma doação personalizada", App.Screen());
        // The custom amount opens an external page only after Sim; App.Do returns the OpenURL line
        // the app logged.
        Assert.Contains("OpenURL: https://www.paypal.com/", App.Do("tap Sim"));
        MainWindow.ChangeWindow(WindowType.Donate);
        App.Do("tap Fechar");
        Assert.DoesNotContain("Personalizada", App.Screen());
    }

    [Fact]
    public void SocialButtonsAskFirstAndRateUsOpensTheStorePage()
    {
        App.Start();
        // A social button only asks first; no URL opens until Sim.
        Assert.DoesNotContain("OpenURL", App.Do("tap Créditos", "tap Instagram"));
        // No RetrieveSupporters object may exist at this point.
        Assert.Null(UnityEngine.Object.FindObjectOfType<RetrieveSupporters>());
        Assert.Contains("OpenURL: http://instagram.com/examplestudio", App.Do("tap Sim"));
        Assert.DoesNotContain("OpenURL", App.Do("tap Twitter", "tap Não"));
        Assert.Contains("Store page opened for YOUR_BUNDLE_ID", App.Do("tap Avalie-nos"));
    }

    [Fact]
    public void ResetRestartsOnTheBundledData()
    {
        App.Start();
        // Answering Não keeps the added item.
        App.Do("tap +", "type Nome Martelo", "tap Aplicar", "tap Adaga", "tap Créditos", "tap Restaurar padrões", "tap Não");
        Assert.Contains("Martelo", App.Screen());
        // Sim restarts on the bundled data, which drops both the added item and the unfolded Adaga
        // row.
        App.Do("tap Restaurar padrões", "tap Sim");
        string screen = App.Screen();
        Assert.Contains("Armas | [Menu]", screen);
        Assert.DoesNotContain("Martelo", screen);
        Assert.DoesNotContain("Alcance: 9 metros", screen);
    }

    [Fact]
    public void LayoutFollowsTheScreen()
    {
        App.Start();
        Assert.Contains("(fundo-retrato)", App.Screen());
        // The size command switches the background between portrait and landscape.
        App.Do("size 1920 1080");
        Assert.Contains("(fundo-paisagem)", App.Screen());
        App.Do("size 1080 1920", "tap Doar");
        GameObject amounts = UnityEngine.Object.FindObjectOfType<FilledGridLayout>().gameObject;
        // The donation amount cells split 900 units across five columns, giving 180 by 150.
        Assert.Equal(new Vector2(900 / 5f, 150), amounts.GetComponent<GridLayoutGroup>().cellSize);
        App.Do("tap Fechar", "tap Menu", "tap Créditos");
        Assert.Equal(new Vector2(270, 90), ((RectTransform)UnityEngine.Object.FindObjectOfType<SocialButton>().transform).sizeDelta);
        App.Do("tap Fechar", "tap Menu");
        // Takes the separator line under the Regras menu entry, which is 800 wide while folded and
        // shrinks to 0 once Regras unfolds.
        PercentageSizeAdjuster line = UnityEngine.Object.FindObjectOfType<SideMenu>().content.Cast<Transform>()
            .First(entry => entry.name == "Regras").GetComponent<SideMenuContentButton>().horizontalSeparatorLine;
        Assert.Equal(800f, ((RectTransform)line.transform).sizeDelta.x);
        App.Do("tap Regras");
        Assert.Equal(0f, ((RectTransform)line.transform).sizeDelta.x);
        // At a height of 300 the list no longer shows Adaga.
        App.Do("size 1080 300");
        Assert.DoesNotContain("Adaga", App.Screen());
    }
}
