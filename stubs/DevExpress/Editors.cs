// Stand-in for DevExpress's editors, popup and data event arguments: plain ASP.NET controls
// with the members STK_M01 and its markup use.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxGridView;

namespace DevExpress.Web.ASPxEditors
{
    public class ASPxTextBox : TextBox { }

    public class ASPxHyperLink : HyperLink { }

    public class ASPxButton : Button { }
}

namespace DevExpress.Web.ASPxPopupControl
{
    // rendered hidden; the page's client function OnPopUp shows it
    public class ASPxPopupControl : Panel
    {
        public ASPxPopupControl()
        {
            Style["display"] = "none";
        }
    }
}

namespace DevExpress.Web.Data
{
    public class ASPxDataInitNewRowEventArgs : EventArgs
    {
        public OrderedDictionary NewValues = new OrderedDictionary();
    }

    public class ASPxDataValidationEventArgs : EventArgs
    {
        public OrderedDictionary NewValues;
        public Dictionary<GridViewColumn, string> Errors = new Dictionary<GridViewColumn, string>();
        public string RowError;
    }
}
