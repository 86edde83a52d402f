<%@ Page Language="C#" AutoEventWireup="true" CodeFile="STK_M01.aspx.cs" Inherits="STK_M01" EnableEventValidation="false" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>STK_M01 商品資料維護</title>
    <script type="text/javascript">
        function OnPopUp(id) {
            document.getElementById('<%= ASPxPopupControl1.ClientID %>').style.display = 'block';
        }
        function OnMainformPopUp(id, path, img) {
            window.open(path + img);
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <dx:ASPxGridView ID="ASPxGridView1" runat="server" DataSourceID="SqlDataSource2" KeyFieldName="PLU_ID"
            OnHtmlRowCreated="ASPxGridView1_HtmlRowCreated" OnHtmlDataCellPrepared="ASPxGridView1_HtmlDataCellPrepared"
            OnInitNewRow="ASPxGridView1_InitNewRow" OnCellEditorInitialize="ASPxGridView1_CellEditorInitialize"
            OnRowValidating="ASPxGridView1_RowValidating" OnHeaderFilterFillItems="ASPxGridView1_HeaderFilterFillItems">
            <Columns>
                <dx:GridViewDataColumn FieldName="PLU_ID" Caption="商品條碼" />
                <dx:GridViewDataColumn FieldName="ITEM_ID" />
                <dx:GridViewDataColumn FieldName="ITEM_NAME" Caption="商品名稱" />
                <dx:GridViewDataColumn FieldName="CLASS_NO" Caption="商品分類" />
                <dx:GridViewDataColumn FieldName="UNIT_NAME" Caption="單位名稱" />
                <dx:GridViewDataColumn FieldName="PACK_QTY" />
                <dx:GridViewDataColumn FieldName="PACK_AMT" />
                <dx:GridViewDataColumn FieldName="UNIT_PRICE" Caption="售價" />
                <dx:GridViewDataColumn FieldName="OLD_PRICE" />
                <dx:GridViewDataColumn FieldName="DISC_PRICE" />
                <dx:GridViewDataColumn FieldName="N1_QTY" />
                <dx:GridViewDataColumn FieldName="N2_QTY" />
                <dx:GridViewDataColumn FieldName="N2_PRICE" />
                <dx:GridViewDataColumn FieldName="N3_QTY" />
                <dx:GridViewDataColumn FieldName="DB_RATE" />
                <dx:GridViewDataColumn FieldName="SET_ID" />
                <dx:GridViewDataColumn FieldName="PRO_FLAG" />
                <dx:GridViewDataColumn FieldName="DIS_FLAG" />
                <dx:GridViewDataColumn FieldName="CHG_FLAG" />
                <dx:GridViewDataColumn FieldName="TAX_FLAG" />
                <dx:GridViewDataColumn FieldName="BLANK" />
                <dx:GridViewDataColumn FieldName="IMG">
                    <DataItemTemplate>
                        <dx:ASPxHyperLink ID="ASPxHyperLinkIMG" runat="server" />
                    </DataItemTemplate>
                    <EditItemTemplate>
                        <dx:ASPxHyperLink ID="ASPxHyperLink2" runat="server" OnLoad="ASPxHyperLink2_Load" />
                    </EditItemTemplate>
                </dx:GridViewDataColumn>
            </Columns>
        </dx:ASPxGridView>
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:NEWPMS %>" ProviderName="<%$ ConnectionStrings:NEWPMS.ProviderName %>" />
        <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:NEWPMS %>" ProviderName="<%$ ConnectionStrings:NEWPMS.ProviderName %>"
            SelectCommand="SELECT * FROM POS_Posplu ORDER BY PLU_ID"
            InsertCommand="INSERT INTO POS_Posplu (PLU_ID, ITEM_ID, ITEM_NAME, CLASS_NO, UNIT_NAME, PACK_QTY, PACK_AMT, UNIT_PRICE, OLD_PRICE, DISC_PRICE, N1_QTY, N2_QTY, N2_PRICE, N3_QTY, DB_RATE, SET_ID, PRO_FLAG, DIS_FLAG, CHG_FLAG, TAX_FLAG, BLANK) VALUES (@PLU_ID, @ITEM_ID, @ITEM_NAME, @CLASS_NO, @UNIT_NAME, @PACK_QTY, @PACK_AMT, @UNIT_PRICE, @OLD_PRICE, @DISC_PRICE, @N1_QTY, @N2_QTY, @N2_PRICE, @N3_QTY, @DB_RATE, @SET_ID, @PRO_FLAG, @DIS_FLAG, @CHG_FLAG, @TAX_FLAG, @BLANK)"
            UpdateCommand="UPDATE POS_Posplu SET ITEM_ID = @ITEM_ID, ITEM_NAME = @ITEM_NAME, CLASS_NO = @CLASS_NO, UNIT_NAME = @UNIT_NAME, PACK_QTY = @PACK_QTY, PACK_AMT = @PACK_AMT, UNIT_PRICE = @UNIT_PRICE, OLD_PRICE = @OLD_PRICE, DISC_PRICE = @DISC_PRICE, N1_QTY = @N1_QTY, N2_QTY = @N2_QTY, N2_PRICE = @N2_PRICE, N3_QTY = @N3_QTY, DB_RATE = @DB_RATE, SET_ID = @SET_ID, PRO_FLAG = @PRO_FLAG, DIS_FLAG = @DIS_FLAG, CHG_FLAG = @CHG_FLAG, TAX_FLAG = @TAX_FLAG, BLANK = @BLANK WHERE PLU_ID = @PLU_ID" />
        <dx:ASPxPopupControl ID="ASPxPopupControl1" runat="server">
            <asp:FileUpload ID="FileUpload1" runat="server" />
            <dx:ASPxButton ID="btnFileUpload" runat="server" Text="上傳" OnClick="btnFileUpload_Click" />
            <dx:ASPxTextBox ID="ASPxTextBox4" runat="server" />
            <dx:ASPxButton ID="ASPxButton2" runat="server" Text="存檔" OnClick="ASPxButton2_Click" />
            <dx:ASPxHyperLink ID="ASPxHyperLink2" runat="server" />
        </dx:ASPxPopupControl>
    </form>
</body>
</html>
