/*
 * Code-behind for a product maintenance page: a DevExpress grid lists product records, validates
 * edits and shows each product's image, and a popup uploads image files and attaches them to a
 * product. Page_Load blocks users without menu rights on the first request, and the grid events
 * add the hover highlight, image links, new-row defaults, the locked PLU_ID and the class filter.
 * The image handlers work on the grid's focused row and look it up by PLU_ID through the
 * NEWPMSEntities context. Uploading comes first: btnFileUpload_Click saves the file and puts its
 * name in ASPxTextBox4, then ASPxButton2_Click sends that name with the focused PLU_ID to the
 * SYS_商品圖檔更新 procedure and clears the box.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxEditors; 
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxPopupControl;
using System.Web.SessionState;
using System.Web.UI.HtmlControls;
using DevExpress.Web.Data;
using System.Data;
using System.IO;
using dblib;

public partial class STK_M01 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Result codes for the SYS_商品圖檔更新 procedure in ASPxButton2_Click: 0 counts as success, and
    /// CONST_FAILURE is the value used when the procedure returns no row.
    /// </summary>
    private int CONST_SUCCEED = 0;
    private int CONST_FAILURE = 1; 
    private String CONST_L1 = "1"; 
    private String CONST_L2 = "2"; 
    private String CONST_L3 = "3"; 

    protected void Page_Load(object sender, EventArgs e)
    {
        mainlib.mainfunc mainlib = new mainlib.mainfunc();

        // The rights check runs only on the first GET. When CheckUserMenu returns 0 for the
        // session user and the Sel query value, the user is sent back to the main page.
        if (!Page.IsPostBack)
        {
            if (mainlib.CheckUserMenu(mainlib.ISDBNULLT(Session["LoginUserId"]), Request.QueryString["Sel"]) == 0)
            {
                Response.Redirect("MainPage.aspx?Sel=STK_M01");
            }
            
        }

    }

    //user define functions

    public T FindControl<T>(string id) where T : Control
    {
        // Starts the search at the page itself, so any control in the whole tree can be found.
        return FindControl<T>(this.Page, id);
    }

    /// <summary>
    /// Depth-first search for a control of type T whose ID matches id, case-insensitively. It
    /// descends only into children that are not of type T, so a T with a different ID is passed
    /// over together with its children. It returns null when nothing matches or the start control
    /// has no children.
    /// </summary>
    public static T FindControl<T>(Control startingControl, string id) where T : Control
    {
        T found = default(T);

        int controlCount = startingControl.Controls.Count;

        if (controlCount > 0)
        {
            for (int i = 0; i < controlCount; i++)
            {
                Control activeControl = startingControl.Controls[i];
                if (activeControl is T)
                {
                    found = startingControl.Controls[i] as T;
                    // The third argument true makes the comparison ignore case, so "aspxtextbox4"
                    // matches "ASPxTextBox4".
                    if (string.Compare(id, found.ID, true) == 0)
                        break;
                    else
                        found = default(T);
                }
                else
                {
                    // Stops at the first match found in a subtree, so earlier siblings take
                    // precedence over later ones.
                    found = FindControl<T>(activeControl, id);
                    if (found != null) break;
                }
            }
        }
        return found;
    }


    public void showAlert(String mesg)
    {
        // The message goes inside a single-quoted script string. Because the key is fixed, the
        // page registers only one alert per request, so only the first showAlert call of a
        // postback is shown.
        ScriptManager.RegisterStartupScript(this, GetType(), "ALERT", "alert('" + mesg + "');", true);
    }

    //grid view events
    protected void ASPxGridView1_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
    {
        // Header, group and other row types get no hover effect.
        if (e.RowType != GridViewRowType.Data) return;
        // The row's current background is kept in the global defcolor on mouseover and restored
        // from it on mouseout, so each highlight puts back whatever colour the row had.
        e.Row.Attributes.Add("onmouseover", "defcolor=this.style.backgroundColor;this.style.backgroundColor='#FFBB33';");
        e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=defcolor;");
    }

    protected void ASPxGridView1_HtmlDataCellPrepared(object sender, ASPxGridViewTableDataCellEventArgs e)
    {

        mainlib.mainfunc mainlib = new mainlib.mainfunc();

        ASPxGridView grid = (ASPxGridView)sender;

        // Only cells of the IMG column get an image link. Every other column keeps its default
        // rendering.
        if(grid != null && e.DataColumn.FieldName =="IMG")
        {
            string img_str = string.Empty;
            // A product with no image name falls back to the placeholder file in the same folder.
            if (mainlib.ISDBNULLT(e.CellValue).Length == 0) img_str = "no-product.jpg";
            else img_str = e.CellValue.ToString();

            var hyperLink = grid.FindRowCellTemplateControl(e.VisibleIndex, e.DataColumn, "ASPxHyperLinkIMG") as ASPxHyperLink;
            hyperLink.Text = "顯示";
            hyperLink.ToolTip = "放大圖片";
            hyperLink.ImageUrl = string.Format("~/image/goods/{0}", img_str);

            // The URL falls back to the placeholder when the file is missing on disk, but img_str
            // keeps the stored name, so the client popup still receives that name.
            if (!File.Exists(Server.MapPath(string.Format("~/image/goods/{0}", img_str))))
            {
                hyperLink.ImageUrl = string.Format("~/image/goods/{0}", "no-product.jpg");
            }

            String img_path = System.Web.Configuration.WebConfigurationManager.AppSettings["GOODSPATHURL"];
   
            // The file name comes from data, so it is JavaScript-encoded before it is put inside
            // the quoted arguments of OnMainformPopUp.
            hyperLink.Attributes.Add("onclick", "OnMainformPopUp('" + hyperLink.ClientID + "','" + img_path + "','" + HttpUtility.JavaScriptStringEncode(img_str) + "');"); 
        }
    }


    protected void ASPxGridView1_InitNewRow(object sender, ASPxDataInitNewRowEventArgs e)
    {
        // New rows start with empty text, zero amounts, unit "PS", DB_RATE 100 and fixed flag
        // values, so validation sees defined values rather than nulls.
        e.NewValues["PLU_ID"] = "";
        e.NewValues["ITEM_ID"] = "";
        e.NewValues["ITEM_NAME"] = "";
        e.NewValues["CLASS_NO"] = "";
        e.NewValues["UNIT_NAME"] = "PS";
        e.NewValues["PACK_QTY"] = 0;
        e.NewValues["PACK_AMT"] = 0;
        e.NewValues["UNIT_PRICE"] = 0;
        e.NewValues["OLD_PRICE"] = 0;
        e.NewValues["DISC_PRICE"] = 0;
        e.NewValues["N1_QTY"] = 0;
        e.NewValues["N2_QTY"] = 0;
        e.NewValues["N2_PRICE"] = 0;
        e.NewValues["N3_QTY"] = 0;
        e.NewValues["DB_RATE"] = 100;
        e.NewValues["SET_ID"] = "";
        e.NewValues["PRO_FLAG"] = "0";
        e.NewValues["DIS_FLAG"] = "Y";
        e.NewValues["CHG_FLAG"] = "Y";
        e.NewValues["TAX_FLAG"] = "2";
        e.NewValues["BLANK"] = "";
        e.NewValues["IMG"] = "";

        ASPxGridView gridView = sender as ASPxGridView;
        var column2 = (GridViewDataColumn)gridView.Columns["IMG"];
        var hyperLink = gridView.FindEditRowCellTemplateControl(column2, "ASPxHyperLink2") as ASPxHyperLink;
        // A new row has no image yet, so the edit form's link shows the placeholder.
        hyperLink.ImageUrl = string.Format("~/image/goods/{0}", "no-product.jpg");

    }

    protected void ASPxGridView1_CellEditorInitialize(object sender, ASPxGridViewEditorEventArgs e)
    {
        String fieldName = e.Column.FieldName;
        ASPxGridView ASPxGridView1 = (ASPxGridView)sender;
        // On a new row every editor stays editable. On an existing row PLU_ID is locked and
        // greyed, since the image handlers find the record by that value.
        if (ASPxGridView1.IsNewRowEditing) return;

        if (fieldName == "PLU_ID")
        {
            e.Editor.ReadOnly = true;
            e.Editor.BackColor = System.Drawing.Color.LightGray;
        }
    }

    /// <summary>
    /// Checks every required field instead of stopping at the first failure. Each failure adds a
    /// column error and appends a field name to ERRMESS, and DevExpress keeps the row from saving
    /// while errors or a RowError are set. For example, a new row with empty PLU_ID and ITEM_NAME
    /// gets "新增錯誤(請輸入  商品條碼 商品名稱 )".
    /// </summary>
    protected void ASPxGridView1_RowValidating(object sender, ASPxDataValidationEventArgs e)
    {

        mainlib.mainfunc mainlib = new mainlib.mainfunc();

        bool cancel = false;
        string ERRMESS = string.Empty;
        string qty_str = string.Empty;

        ASPxGridView ASPxGridView1 = (ASPxGridView)sender;

        if (mainlib.ISDBNULLT(e.NewValues["PLU_ID"]).Length == 0)
        {
            AddError(e.Errors, ASPxGridView1.Columns["PLU_ID"], "請輸入商品條碼");
            cancel = true;
            ERRMESS += " 商品條碼";
        }

        if (mainlib.ISDBNULLT(e.NewValues["ITEM_NAME"]).Length == 0)
        {
            AddError(e.Errors, ASPxGridView1.Columns["ITEM_NAME"], "請輸入商品名稱");
            cancel = true;
            ERRMESS += " 商品名稱";
        }

        if (mainlib.ISDBNULLT(e.NewValues["CLASS_NO"]).Length == 0)
        {
            AddError(e.Errors, ASPxGridView1.Columns["CLASS_NO"], "請輸入商品分類");
            cancel = true;
            ERRMESS += " 商品分類";
        }

        if (mainlib.ISDBNULLT(e.NewValues["UNIT_NAME"]).Length == 0)
        {
            AddError(e.Errors, ASPxGridView1.Columns["UNIT_NAME"], "請輸入單位名稱");
            cancel = true;
            ERRMESS += " 單位名稱";
        }

        if (mainlib.ISDBNULLT(e.NewValues["UNIT_PRICE"]).Length == 0)
        {
            AddError(e.Errors, ASPxGridView1.Columns["UNIT_PRICE"], "請輸入售價");
            cancel = true;
            ERRMESS += " 售價";
        }
        else
        {
            // Only a price that converts to an integer below zero is rejected. A value whose
            // conversion throws is caught here and adds no error.
            try
            {
                int val = Convert.ToInt32(e.NewValues["UNIT_PRICE"]);
                if (val < 0)
                {
                    AddError(e.Errors, ASPxGridView1.Columns["UNIT_PRICE"], "售價金額不正確");
                    cancel = true;
                    ERRMESS += " 售價金額不正確";                    
                }
            }
            catch (Exception ex)
            {
                
            }
        }

       
        if (cancel)
        {
            // The field names are wrapped once, after all checks. The row error uses the add
            // prefix in new-row mode and the modify prefix otherwise.
            if (ERRMESS.Length > 0) ERRMESS = string.Format("(請輸入 {0} )", ERRMESS);
            if (ASPxGridView1.IsNewRowEditing)
            {
                e.RowError = string.Format("新增錯誤{0}", ERRMESS);
            }
            else
            {
                e.RowError = string.Format("修改錯誤{0}", ERRMESS);
            }
        }
      

    }

    /// <summary>
    /// Keeps the first message for a column, so a later check cannot overwrite an earlier one.
    /// </summary>
    void AddError(Dictionary<GridViewColumn, string> errors, GridViewColumn column, string errorText)
    {
        if (errors.ContainsKey(column)) return;
        errors[column] = errorText;
    }

    protected void ASPxGridView1_HeaderFilterFillItems(object sender, ASPxGridViewHeaderFilterEventArgs e)
    {
        
        // The class filter is rebuilt from STK_CLASS so that it lists class codes with their
        // names, after the standard "show all" entry.
        if (e.Column.FieldName.Equals("CLASS_NO"))
        {
            e.Values.Clear();
            e.AddShowAll();
        

            DataView MYSource;

            string PRO_SOURCE = "SELECT CLASS_NO,CLASS_NAME FROM DBO.STK_CLASS ORDER BY CLASS_NO";

            // SqlDataSource1's SelectCommand and parameters stay replaced for the rest of the
            // request.
            SqlDataSource1.SelectCommand = PRO_SOURCE;
            SqlDataSource1.SelectParameters.Clear();

            MYSource = (DataView)SqlDataSource1.Select(DataSourceSelectArguments.Empty);

            if (MYSource.Count > 0)
            {
                DataTable dt = MYSource.ToTable();
               
                //取得data table中的每一筆資料
                string myClassNo = string.Empty;
                string myClassName = string.Empty;
                foreach (DataRow dr in dt.Rows)
                {
                    //取得data table中的每一個欄位
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // Each row sets both variables, so no value carries over from the previous
                        // row.
                        if (dc.ColumnName == "CLASS_NO") { myClassNo = dr[dc].ToString(); }
                        else if (dc.ColumnName == "CLASS_NAME") { myClassName = dr[dc].ToString(); }
                    }

                    // Each entry filters by code prefix. Class "01" shows as "01-name" and matches
                    // CLASS_NO values such as "01" and "0105".
                    e.AddValue(string.Format("{0}-{1}", myClassNo, myClassName), "", string.Format("[CLASS_NO] like '{0}%'", myClassNo));

                }

            }


          
        }


        // Flag columns drop the blank and non-blank entries, found by their display text, and keep
        // only the actual flag values.
        if (e.Column.FieldName == "PRO_FLAG" || e.Column.FieldName == "CHG_FLAG" || e.Column.FieldName == "DIS_FLAG" || e.Column.FieldName == "TAX_FLAG")
        {
            // Matches are collected first and removed afterwards, so removing items does not shift
            // the indexes of the loop above.
            List<FilterValue> toRemove = new List<FilterValue>();
            for (int i = 0; i < e.Values.Count; i++)
            {
                FilterValue item = e.Values[i];
                if (item.DisplayText == "(Blanks)" || item.DisplayText == "(Non blanks)")
                {
                    toRemove.Add(item);
                }
                
            }
            foreach (FilterValue fv in toRemove)
            {
                e.Values.Remove(fv);
            }
        }

    }

    #region 商品圖檔


    /// <summary>
    /// Runs when the edit form's image link loads. It takes PLU_ID from the focused grid row, fills
    /// a default record, then overwrites it with the matching database row (the last one if there
    /// are several). Any query error is swallowed and leaves the defaults, so the link shows the
    /// placeholder.
    /// </summary>
    protected void ASPxHyperLink2_Load(object sender, EventArgs e)
    {
        mainlib.mainfunc mainlib = new mainlib.mainfunc();

        ASPxGridView gridView = this.FindControl<ASPxGridView>("ASPxGridView1");

        var hyperLink = sender as ASPxHyperLink;
        // A click opens the client upload popup through OnPopUp with this link's client ID.
        hyperLink.Attributes.Add("onclick", "OnPopUp('" + hyperLink.ClientID + "');"); 

        POS_Posplu myrow = new POS_Posplu();

        myrow.PLU_ID = mainlib.ISDBNULLT(gridView.GetRowValues(gridView.FocusedRowIndex, new string[] { "PLU_ID" }));
        myrow.ITEM_ID = "";
        myrow.ITEM_NAME = "";
        myrow.CLASS_NO = "";
        myrow.UNIT_NAME = "";
        myrow.PACK_QTY = 0;
        myrow.PACK_AMT = 0;
        myrow.UNIT_PRICE = 0;
        myrow.OLD_PRICE = 0;
        myrow.DISC_PRICE = 0;
        myrow.N1_QTY = 0;
        myrow.N2_QTY = 0;
        myrow.N2_PRICE = 0;
        myrow.N3_QTY = 0;
        myrow.DB_RATE = 100;
        myrow.SET_ID = "";
        myrow.PRO_FLAG = "";
        myrow.DIS_FLAG = "";
        myrow.CHG_FLAG = "";
        myrow.TAX_FLAG = "";
        myrow.BLANK = "";
        myrow.IMG = "";

        using (NEWPMSEntities NEWPMSEntities = new NEWPMSEntities())
        {
            try
            {
                var myData = from a in NEWPMSEntities.POS_Posplu
                             where a.PLU_ID == myrow.PLU_ID
                             select a;

                foreach (var row in myData)
                {
                    myrow.PLU_ID = mainlib.ISDBNULLT(row.PLU_ID);
                    myrow.ITEM_ID = mainlib.ISDBNULLT(row.ITEM_ID);
                    myrow.ITEM_NAME = mainlib.ISDBNULLT(row.ITEM_NAME);
                    myrow.CLASS_NO = mainlib.ISDBNULLT(row.CLASS_NO);
                    myrow.UNIT_NAME = mainlib.ISDBNULLT(row.UNIT_NAME);
                    myrow.PACK_QTY = row.PACK_QTY;
                    myrow.PACK_AMT = row.PACK_AMT;
                    myrow.UNIT_PRICE = row.UNIT_PRICE;
                    myrow.OLD_PRICE = row.OLD_PRICE;
                    myrow.DISC_PRICE = row.DISC_PRICE;
                    myrow.N1_QTY = row.N1_QTY;
                    myrow.N2_QTY = row.N2_QTY;
                    myrow.N2_PRICE = row.N2_PRICE;
                    myrow.N3_QTY = row.N3_QTY;
                    myrow.DB_RATE = row.DB_RATE;
                    myrow.SET_ID = mainlib.ISDBNULLT(row.SET_ID);
                    myrow.PRO_FLAG = mainlib.ISDBNULLT(row.PRO_FLAG);
                    myrow.DIS_FLAG = mainlib.ISDBNULLT(row.DIS_FLAG);
                    myrow.CHG_FLAG = mainlib.ISDBNULLT(row.CHG_FLAG);
                    myrow.TAX_FLAG = mainlib.ISDBNULLT(row.TAX_FLAG);
                    myrow.BLANK = mainlib.ISDBNULLT(row.BLANK);
                    myrow.IMG = mainlib.ISDBNULLT(row.IMG);

                }

               
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }


        // A stored name is shown as the link text. The image falls back to the placeholder when
        // the file is absent on disk, and an empty name gives the placeholder and no text.
        if (myrow.IMG.Length > 0)
        {
            hyperLink.ImageUrl = string.Format("~/image/goods/{0}", myrow.IMG);
            hyperLink.Text = myrow.IMG;
            if (!File.Exists(Server.MapPath(string.Format("~/image/goods/{0}", myrow.IMG))))
            {
                hyperLink.ImageUrl = string.Format("~/image/goods/{0}", "no-product.jpg");
            }

        }
        else
        {
            hyperLink.ImageUrl = string.Format("~/image/goods/{0}", "no-product.jpg");
            hyperLink.Text = "";
        }

    }
  
    #endregion

    #region 商品銷售圖片上傳 

    /// <summary>
    /// First step of attaching an image: the file is saved to the GOODSPATH folder and its name is
    /// put in ASPxTextBox4 for ASPxButton2_Click to use.
    /// </summary>
    protected void btnFileUpload_Click(object sender, EventArgs e)
    {

        mainlib.mainfunc mainlib = new mainlib.mainfunc();

        ASPxGridView gridView = this.FindControl<ASPxGridView>("ASPxGridView1");

        var popup = this.FindControl<ASPxPopupControl>("ASPxPopupControl1");

        var myFileUpload = FindControl<System.Web.UI.WebControls.FileUpload>(popup, "FileUpload1");

        var myBrowser = Request.Browser;
        string Browser = myBrowser.Browser;

        if (myFileUpload.HasFile)
        {
            string myPath = System.Web.Configuration.WebConfigurationManager.AppSettings["GOODSPATH"];

            string myImgName = string.Empty;
            // For Firefox and Chrome, Path.GetFileName strips any directory part from the posted
            // name. Other browsers use FileUpload1.FileName.
            if (Browser.Equals("Firefox") || Browser.Equals("Chrome"))
            {
                myImgName = Path.GetFileName(FileUpload1.PostedFile.FileName);
            }
            else
            {
                myImgName = FileUpload1.FileName;
            }

            //只收圖檔, 不覆蓋既有的檔案
            if (!new string[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }.Contains(Path.GetExtension(myImgName).ToLower()))
            {
                showAlert("檔案格式不正確。");
                return;
            }
            // The path is built by plain concatenation, so GOODSPATH must end with a directory
            // separator. An existing file of the same name is refused rather than overwritten.
            if (File.Exists(myPath + myImgName))
            {
                showAlert("檔案已存在。");
                return;
            }

            FileUpload1.SaveAs(myPath + myImgName);

            // The saved name is handed on through this text box, which is the one
            // ASPxButton2_Click checks.
            ASPxTextBox TXT_IMG = FindControl<ASPxTextBox>(popup, "ASPxTextBox4");

            TXT_IMG.Text = myImgName;

            showAlert("上傳成功。");
        }
        else
        {
            showAlert("請先讀取檔案。");
        }
    }

    protected void ASPxButton2_Click(object sender, EventArgs e)
    {
        mainlib.mainfunc mainlib = new mainlib.mainfunc();

        ASPxGridView gridView = this.FindControl<ASPxGridView>("ASPxGridView1");

        // An upload must come first, and an empty box stops the assignment.
        if (ASPxTextBox4.Text.Length == 0)
        {
            showAlert("請先上傳圖片。");
            return;
        }

        var PLU_ID = gridView.GetRowValues(gridView.FocusedRowIndex, new string[] { "PLU_ID" }).ToString();
        


        using (NEWPMSEntities NEWPMSEntities = new NEWPMSEntities())
        {
            // Starts as failure, so a procedure call that returns no row is reported as "1.異動失敗".
            string reMess=CONST_FAILURE.ToString();

            try
            {
                var query = NEWPMSEntities.SYS_商品圖檔更新(PLU_ID, ASPxTextBox4.Text);
                // If the procedure returns several values, the last one decides the result.
                foreach (var i in query)
                {
                    int Rvalue = (int)i;
                    reMess = Rvalue.ToString();
                }

                if (Convert.ToInt32(reMess) == CONST_SUCCEED)
                {
                   
                    POS_Posplu myrow = new POS_Posplu();

                    myrow.PLU_ID = PLU_ID;
                    myrow.ITEM_ID = "";
                    myrow.ITEM_NAME = "";
                    myrow.CLASS_NO = "";
                    myrow.UNIT_NAME = "";
                    myrow.PACK_QTY = 0;
                    myrow.PACK_AMT = 0;
                    myrow.UNIT_PRICE = 0;
                    myrow.OLD_PRICE = 0;
                    myrow.DISC_PRICE = 0;
                    myrow.N1_QTY = 0;
                    myrow.N2_QTY = 0;
                    myrow.N2_PRICE = 0;
                    myrow.N3_QTY = 0;
                    myrow.DB_RATE = 100;
                    myrow.SET_ID = "";
                    myrow.PRO_FLAG = "";
                    myrow.DIS_FLAG = "";
                    myrow.CHG_FLAG = "";
                    myrow.TAX_FLAG = "";
                    myrow.BLANK = "";
                    myrow.IMG = "";

                    // After a successful update the product is read again, so the edit form's link
                    // shows the newly stored image name.
                    try
                    {
                        var myData = from a in NEWPMSEntities.POS_Posplu
                                     where a.PLU_ID == myrow.PLU_ID
                                     select a;

                        foreach (var row in myData)
                        {
                            myrow.PLU_ID = mainlib.ISDBNULLT(row.PLU_ID);
                            myrow.ITEM_ID = mainlib.ISDBNULLT(row.ITEM_ID);
                            myrow.ITEM_NAME = mainlib.ISDBNULLT(row.ITEM_NAME);
                            myrow.CLASS_NO = mainlib.ISDBNULLT(row.CLASS_NO);
                            myrow.UNIT_NAME = mainlib.ISDBNULLT(row.UNIT_NAME);
                            myrow.PACK_QTY = row.PACK_QTY;
                            myrow.PACK_AMT = row.PACK_AMT;
                            myrow.UNIT_PRICE = row.UNIT_PRICE;
                            myrow.OLD_PRICE = row.OLD_PRICE;
                            myrow.DISC_PRICE = row.DISC_PRICE;
                            myrow.N1_QTY = row.N1_QTY;
                            myrow.N2_QTY = row.N2_QTY;
                            myrow.N2_PRICE = row.N2_PRICE;
                            myrow.N3_QTY = row.N3_QTY;
                            myrow.DB_RATE = row.DB_RATE;
                            myrow.SET_ID = mainlib.ISDBNULLT(row.SET_ID);
                            myrow.PRO_FLAG = mainlib.ISDBNULLT(row.PRO_FLAG);
                            myrow.DIS_FLAG = mainlib.ISDBNULLT(row.DIS_FLAG);
                            myrow.CHG_FLAG = mainlib.ISDBNULLT(row.CHG_FLAG);
                            myrow.TAX_FLAG = mainlib.ISDBNULLT(row.TAX_FLAG);
                            myrow.BLANK = mainlib.ISDBNULLT(row.BLANK);
                            myrow.IMG = mainlib.ISDBNULLT(row.IMG);
                        }

                        if (myrow.IMG.Length > 0)
                        {
                            ASPxHyperLink2.ImageUrl = string.Format("~/image/goods/{0}", myrow.IMG);
                            ASPxHyperLink2.Text = myrow.IMG;
                        }
                        else
                        {
                            ASPxHyperLink2.ImageUrl = string.Format("~/image/goods/{0}", "no-product.jpg");
                        }


                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                    }

                    // The box is cleared so that the next assignment needs a new upload.
                    ASPxTextBox4.Text = "";
                  
                    showAlert("異動完成。");
                }
                else
                {
                    // The "1." message means the procedure returned a non-zero code.
                    showAlert("1.異動失敗。");
                }

               
              
            }
            catch (Exception)
            {
                // The "2." message means the procedure call or the conversion of its result threw.
                showAlert("2.異動失敗。");
            }

        }


    }

    #endregion
}
