/*
 * Each test signs in through /stubs/Login.aspx, loads the page, drives it with postbacks built
 * from the inputs of the last HTML received, and asserts on the HTML that comes back. The field
 * page holds that last response: Post reads its form fields, and every Get or Post replaces it, so
 * a Post only works after a Get in the same test. HttpClientHandler keeps cookies by default,
 * which carries the sign-in session to later requests. xUnit builds a new instance for each test,
 * so http, id and page are never shared between tests.
 */
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// Drives STK_M01.aspx as a browser does: sign in, post back with the page's fields, read the HTML.
public class STK_M01Tests
{
    static readonly string Site = Environment.GetEnvironmentVariable("SITE") ?? "http://127.0.0.1:8080";
    const string PagePath = "/STK_M01.aspx?Sel=STK_M01";
    /// <summary>
    /// Redirects are not followed, so a refused page comes back as a response whose Location header
    /// the first test reads.
    /// </summary>
    readonly HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
    /// <summary>
    /// A fresh key prefix for each test, "T" plus eight hex digits (e.g. T3f9a0c21), so the rows a
    /// test adds can be told apart by this id.
    /// </summary>
    readonly string id = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
    string page = "";

    string Get(string user = "admin")
    {
        http.GetAsync(Site + "/stubs/Login.aspx?id=" + user).Wait();
        return page = http.GetStringAsync(Site + PagePath).Result;
    }

    string Post(string target, string argument, params (string Name, string Value)[] values)
    {
        // Resends every named input as it stood in the last page, hidden view-state fields
        // included, but no submit or file inputs, so only a button passed in values counts as
        // pressed.
        var fields = Inputs().Where(tag => Attr(tag, "name") != null && !Regex.IsMatch(tag, "type=\"(submit|file)\""))
            .ToDictionary(tag => Attr(tag, "name"), tag => Attr(tag, "value") ?? "");
        // These are the ASP.NET postback fields: with target ASPxGridView1 the argument (N, E:3,
        // U, F:3, V:3:1) goes to the grid's RaisePostBackEvent, while an empty target leaves a
        // posted button to raise its click.
        fields["__EVENTTARGET"] = target;
        fields["__EVENTARGUMENT"] = argument;
        foreach (var value in values) fields[value.Name] = value.Value;
        var form = new MultipartFormDataContent();
        foreach (var field in fields)
        {
            // The upload input goes as a file part whose file name is the given value, e.g.
            // T3f9a0c21.jpg, with a fixed four-byte body; every other field is a plain UTF-8 part.
            if (field.Key == "FileUpload1") form.Add(new ByteArrayContent(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }), field.Key, field.Value);
            else form.Add(new ByteArrayContent(Encoding.UTF8.GetBytes(field.Value)), field.Key);
        }
        return page = http.PostAsync(Site + PagePath, form).Result.Content.ReadAsStringAsync().Result;
    }

    static string Attr(string tag, string name)
    {
        // Takes the first double-quoted value of the attribute and HTML-decodes it, or null when
        // the tag has no such attribute.
        Match m = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    IEnumerable<string> Inputs() => Regex.Matches(page, "<input [^>]*>").Select(m => m.Value);

    string Input(string name) => Inputs().First(tag => Attr(tag, "name") == name);

    /// <summary>
    /// Editor("PLU_ID") is ASPxGridView1$ER0$PLU_ID for the new row; the row being edited at
    /// visible index 2 posts under ER3.
    /// </summary>
    static string Editor(string field, int row = 0) => "ASPxGridView1$ER" + row + "$" + field;

    /// <summary>
    /// Matches only display rows with ids ASPxGridView1_R&lt;n&gt;, each up to its first
    /// &lt;/tr&gt; and HTML-decoded; the header and any edit row are left out.
    /// </summary>
    string[] Rows() => Regex.Matches(page, "<tr id=\"ASPxGridView1_R\\d+\".*?</tr>", RegexOptions.Singleline).Select(m => WebUtility.HtmlDecode(m.Value)).ToArray();

    string Row(string plu) => Rows().FirstOrDefault(row => row.Contains("<td>" + plu + "</td>"));

    /// <summary>
    /// The visible index is read from the row's Edit link, whose postback argument is
    /// 'E:&lt;index&gt;'.
    /// </summary>
    int Index(string plu) => int.Parse(Regex.Match(Row(plu), "'E:(\\d+)'").Groups[1].Value);

    void Add(string plu, string classNo = "01", string price = "10")
    {
        Get();
        Post("ASPxGridView1", "N");
        // Fields not named here keep the values the new row's editors were rendered with, because
        // Post resends them.
        Post("ASPxGridView1", "U", (Editor("PLU_ID"), plu), (Editor("ITEM_NAME"), "測試"), (Editor("CLASS_NO"), classNo), (Editor("UNIT_PRICE"), price));
        Assert.NotNull(Row(plu));
    }

    static string Goods(string file)
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "web.config"))) dir = dir.Parent;
        return Path.Combine(dir.FullName, "image", "goods", file);
    }

    [Fact]
    public void OpenPage_NeedsTheUsersMenu()
    {
        // Before any sign-in, the page answers with a redirect instead of the grid.
        Assert.EndsWith("MainPage.aspx?Sel=STK_M01", http.GetAsync(Site + PagePath).Result.Headers.Location.ToString());
        Assert.Contains("id=\"ASPxGridView1\"", Get());
        http.GetAsync(Site + "/stubs/Login.aspx?id=nobody").Wait();
        Assert.EndsWith("MainPage.aspx?Sel=STK_M01", http.GetAsync(Site + PagePath).Result.Headers.Location.ToString());
    }

    [Fact]
    public void List_LinksEachPictureAndLightsTheRows()
    {
        Add(id + "A");
        Add(id + "B");
        Post("ASPxGridView1", "E:" + Index(id + "B"));
        Post("", "", ("ASPxTextBox4", "missing's.jpg"), ("ASPxButton2", "存檔"));
        Get();
        foreach (string row in new[] { Row(id + "A"), Row(id + "B") })
        {
            Assert.Contains("'#FFBB33'", row);
            Assert.Contains("src=\"image/goods/no-product.jpg\" alt=\"顯示\"", row);
        }
        Assert.Contains("_ASPxHyperLinkIMG','/image/goods/','no-product.jpg')", Row(id + "A"));
        Assert.Contains("OnMainformPopUp('ASPxGridView1_R" + Index(id + "B") + "_ASPxHyperLinkIMG','/image/goods/','missing\\u0027s.jpg')", Row(id + "B"));
    }

    [Fact]
    public void New_ShowsTheDefaultsAndAddsTheRow()
    {
        Get();
        Post("ASPxGridView1", "N");
        foreach (var (field, value) in new[] { ("UNIT_NAME", "PS"), ("DB_RATE", "100"), ("DIS_FLAG", "Y"), ("CHG_FLAG", "Y"), ("TAX_FLAG", "2") })
        {
            Assert.Equal(value, Attr(Input(Editor(field)), "value"));
        }
        Post("ASPxGridView1", "U", (Editor("PLU_ID"), id), (Editor("ITEM_NAME"), "新品"), (Editor("CLASS_NO"), "02"));
        Assert.Contains("<td>新品</td>", Row(id));
    }

    [Fact]
    public void Edit_LocksTheKeyAndSavesTheChange()
    {
        Add(id);
        // An existing row's editors post under ER<visible index + 1>, so a row at index 4 gives 5
        // here while E: takes 4.
        int row = Index(id) + 1;
        Post("ASPxGridView1", "E:" + (row - 1));
        Assert.Matches("readonly=\"ReadOnly\".*LightGrey", Input(Editor("PLU_ID", row)));
        Post("ASPxGridView1", "U", (Editor("ITEM_NAME", row), "改名"));
        Assert.Contains("<td>改名</td>", Row(id));
    }

    [Fact]
    public void HeaderFilter_ListsTheClassesAndNoBlanks()
    {
        Add(id + "1", "01X");
        Add(id + "2", "02");
        Post("ASPxGridView1", "F:3");
        // Maps each item's label to its index, taken from links of the form 'V:3:<i>')">label<.
        var items = Regex.Matches(page, "'V:3:(\\d+)'\\)\">([^<]*)<").ToDictionary(m => m.Groups[2].Value, m => m.Groups[1].Value);
        // Column 3's list must start with (All) and then the two class labels, and choosing 01-飲料
        // must keep the 01X row and drop the 02 row.
        Assert.Equal(new[] { "(All)", "01-飲料", "02-零食" }, items.Keys.Take(3));
        Post("ASPxGridView1", "V:3:" + items["01-飲料"]);
        Assert.NotNull(Row(id + "1"));
        Assert.Null(Row(id + "2"));
        // Column 19's list must have a second item and no (Blanks) or (Non blanks) entry anywhere
        // on the page.
        Post("ASPxGridView1", "F:19");
        Assert.Contains("'V:19:1'", page);
        Assert.DoesNotContain("(Blanks)", page);
        Assert.DoesNotContain("(Non blanks)", page);
    }

    void Upload()
    {
        Add(id);
        Post("ASPxGridView1", "E:" + Index(id));
        Post("", "", ("FileUpload1", id + ".jpg"), ("btnFileUpload", "上傳"));
    }

    [Fact]
    public void Upload_SavesThePictureIntoGoods()
    {
        try
        {
            Upload();
            Assert.Contains("alert('上傳成功。')", page);
            Assert.Equal(id + ".jpg", Attr(Input("ASPxTextBox4"), "value"));
            Assert.True(File.Exists(Goods(id + ".jpg")));
            Post("", "", ("FileUpload1", id + ".jpg"), ("btnFileUpload", "上傳"));
            Assert.Contains("alert('檔案已存在。')", page);
            Post("", "", ("FileUpload1", id + ".txt"), ("btnFileUpload", "上傳"));
            Assert.Contains("alert('檔案格式不正確。')", page);
            Assert.False(File.Exists(Goods(id + ".txt")));
        }
        finally
        {
            // The picture is deleted even when an assertion fails, so no test file is left in the
            // goods folder.
            File.Delete(Goods(id + ".jpg"));
        }
    }

    [Fact]
    public void SavePicture_GivesTheProductItsPicture()
    {
        try
        {
            Upload();
            Post("", "", ("ASPxButton2", "存檔"));
            Assert.Contains("alert('異動完成。')", page);
            Assert.Null(Attr(Input("ASPxTextBox4"), "value"));
            Get();
            Assert.Contains("src=\"image/goods/" + id + ".jpg\" alt=\"顯示\"", Row(id));
        }
        finally
        {
            File.Delete(Goods(id + ".jpg"));
        }
    }

    [Fact]
    public void ErrorPaths_RefuseAndChangeNothing()
    {
        Add(id);
        int count = Rows().Length;
        Post("ASPxGridView1", "N");
        // Clears two of the new row's defaults; the message must list all five required fields,
        // and the row count must not change.
        Post("ASPxGridView1", "U", (Editor("UNIT_NAME"), ""), (Editor("UNIT_PRICE"), ""));
        Assert.Contains("新增錯誤(請輸入  商品條碼 商品名稱 商品分類 單位名稱 售價 )", page);
        Get();
        Assert.Equal(count, Rows().Length);

        int row = Index(id) + 1;
        Post("ASPxGridView1", "E:" + (row - 1));
        // A negative price is refused with both the row message and a message beside the price
        // editor, and the price stays at Add's 10.
        Post("ASPxGridView1", "U", (Editor("UNIT_PRICE", row), "-1"));
        Assert.Contains("修改錯誤(請輸入  售價金額不正確 )", page);
        Assert.Contains(">售價金額不正確</span>", page);
        Get();
        Assert.Contains("<td>10</td>", Row(id));

        // An upload with no file and a save with no uploaded picture must each be refused with its
        // own alert.
        Post("", "", ("btnFileUpload", "上傳"));
        Assert.Contains("alert('請先讀取檔案。')", page);
        Post("", "", ("ASPxButton2", "存檔"));
        Assert.Contains("alert('請先上傳圖片。')", page);
    }
}
