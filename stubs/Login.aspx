<%-- Stand-in for the sign-in page of the larger program: Login.aspx?id=USER puts USER into
     Session["LoginUserId"] and goes on to STK_M01, whose CheckUserMenu stays the check. --%>
<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        Session["LoginUserId"] = Request.QueryString["id"];
        Response.Redirect("~/STK_M01.aspx?Sel=STK_M01");
    }
</script>
