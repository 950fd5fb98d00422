/*
 * Works out, for each page request, what the signed-in user may do and applies that to page
 * controls, tree views and grid rows. AuthoriseRequest first rebuilds the principal through
 * Authentication, then signs the user out if they are not authenticated or lack the page
 * privilege. For a user in the MellatroEncoder.Supervisor() role who is not in the Hod() role, it
 * reads a per-user mapping row through ResourceData, which gives the page rights and the Branch,
 * Department and Section scope. The final rights are stored in Authentication.Rights. The grid
 * helpers read that value, so AuthoriseRequest must run earlier in the same request. All state is
 * held in HttpContext.Items and lasts one request.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

/// <summary>
/// Summary description for Authorisation
/// </summary>
public class Authorisation
{
    /// <summary>
    /// Working copy of the rights during AuthoriseRequest. The last value is copied to
    /// Authentication.Rights.
    /// </summary>
    private static string Rights
    {
        get { return (string)GetRequestValue("Authorisation.Rights", string.Empty); }
        set { SetRequestValue("Authorisation.Rights", value); }
    }

    /// <summary>
    /// Branch, Department and Section are non-empty only when a supervisor's mapping row holds the
    /// matching key.
    /// </summary>
    public static string Branch
    {
        get { return (string)GetRequestValue("Authorisation.Branch", string.Empty); }
        set { SetRequestValue("Authorisation.Branch", value); }
    }

    public static string Department
    {
        get { return (string)GetRequestValue("Authorisation.Department", string.Empty); }
        set { SetRequestValue("Authorisation.Department", value); }
    }

    public static string Section
    {
        get { return (string)GetRequestValue("Authorisation.Section", string.Empty); }
        set { SetRequestValue("Authorisation.Section", value); }
    }

    /// <summary>
    /// The keys carry the "Authorisation." prefix, so they cannot collide with the
    /// "Authentication." keys in the same Items collection.
    /// </summary>
    private static object GetRequestValue(string key, object defaultValue)
    {
        HttpContext context = HttpContext.Current;
        if (context == null || !context.Items.Contains(key))
        {
            return defaultValue;
        }
        return context.Items[key];
    }

    private static void SetRequestValue(string key, object value)
    {
        HttpContext context = HttpContext.Current;
        if (context != null)
        {
            context.Items[key] = value;
        }
    }

    /// <summary>
    /// privilege can list several role names separated by '|'. An empty privilege skips every role
    /// check and leaves the rights at MellatroEncoder.Read().
    /// </summary>
    public void AuthoriseRequest(ControlCollection controls, string privilege)
    {
        // Has to run first, so that User holds the roles from the ticket and
        // Authentication.UserName is set for the lookups below.
        new Authentication().AuthenticateRequest();

        if (!HttpContext.Current.User.Identity.IsAuthenticated)
        {
            new Authentication().AuthenticateSignOut();
        }

        // The default for every path that does not change it below.
        Rights = MellatroEncoder.Read();

        if (!privilege.Equals(string.Empty))
        {
            #region Multiple privileges

            Section = string.Empty;
            Department = string.Empty;
            Branch = string.Empty;

            // The loop picks the last listed role that the user holds. With "A|B|C" and the roles
            // A and C, privilege becomes "C". If the user holds none of them, privilege stays the
            // whole list and the IsInRole check below signs the user out.
            string[] MultiplePrivileges = privilege.Split('|');
            for (int iter = 0; iter < MultiplePrivileges.Length; iter++)
            {
                if (HttpContext.Current.User.IsInRole(MultiplePrivileges[iter]))
                {
                    privilege = MultiplePrivileges[iter];
                }
            }

            if (!HttpContext.Current.User.IsInRole(privilege))
            {
                new Authentication().AuthenticateSignOut();
            }

            if (privilege.Equals(MellatroEncoder.Supervisor()))
            {
                if (HttpContext.Current.User.IsInRole(MellatroEncoder.Supervisor()))
                {
                    if (!HttpContext.Current.User.IsInRole(MellatroEncoder.Hod()))
                    {
                        // A supervisor starts with MellatroEncoder.Unlock(). A matching page entry
                        // in the mapping below can replace it.
                        Rights = MellatroEncoder.Unlock();

                        DataSet dataSet = new DataSet();

                        string filter = string.Empty;
                        string whereClause = MellatroEncoder.Nid();

                        // A single key pair, the MellatroEncoder.EmployeeLevel() column with the
                        // current user name, is passed together with the MellatroEncoder.Nid()
                        // where clause. The rows are filled into the table named
                        // MellatroEncoder.Map().
                        object[,] Keys = new object[1, 2];
                        Keys[0, 0] = MellatroEncoder.EmployeeLevel();
                        Keys[0, 1] = Authentication.UserName;

                        if (ResourceData.DataSet(dataSet, MellatroEncoder.Map(), whereClause, Keys))
                        {
                            // Exactly one row is needed. With none or with several, filter stays
                            // empty and no page rights or scope are applied.
                            if (dataSet.Tables[MellatroEncoder.Map()].Rows.Count.Equals(1))
                            {
                                if (!dataSet.Tables[MellatroEncoder.Map()].Rows[0][MellatroEncoder.Info()].ToString().Equals(string.Empty))
                                {
                                    filter = ResourceData.ReverseString(dataSet.Tables[MellatroEncoder.Map()].Rows[0][MellatroEncoder.Info()].ToString(), MellatroEncoder.Asterisco("Point"));
                                }
                            }
                        }

                        if (!filter.Equals(string.Empty))
                        {
                            // The user name may appear anywhere in the filter. If it is missing,
                            // the rights stay at Unlock().
                            if (filter.Contains(Authentication.UserName))
                            {
                                // In the filter, field 1 holds the scope keys and fields 2 onward
                                // hold "page,rights" pairs. Pairs that do not split into exactly
                                // two parts are skipped. Pages are compared by physical path,
                                // ignoring case, and the first match wins. For example,
                                // "~/x.aspx,R" on the page ~/x.aspx sets the rights to "R".
                                string[] fields = filter.Split('|');
                                for (int iter = 2; iter < fields.Length; iter++)
                                {
                                    string[] pageRights = fields[iter].Split(',');
                                    if (pageRights.Length.Equals(2))
                                    {
                                        if (HttpContext.Current.Server.MapPath(controls[0].Page.Request.Path).ToLower().Equals(HttpContext.Current.Server.MapPath(pageRights[0]).ToLower()))
                                        {
                                            Rights = pageRights[1];
                                            break;
                                        }
                                    }
                                }

                                if (!filter.Equals(string.Empty))
                                {
                                    string rest = string.Empty;
                                    string scopeKey = string.Empty;

                                    // Each scope value starts one character after its key and ends
                                    // at the next MellatroEncoder.Separatore() within field 1. For
                                    // example, a key of length 3 found at index 4 gives a value
                                    // that starts at index 8. If the key is absent, that property
                                    // stays empty.
                                    scopeKey = MellatroEncoder.Ufficio();
                                    int keyIndex = fields[1].IndexOf(scopeKey);
                                    if (keyIndex > -1)
                                    {
                                        rest = fields[1].Substring(keyIndex + scopeKey.Length + 1);
                                        int valueLength = rest.IndexOf(MellatroEncoder.Separatore());
                                        Branch = fields[1].Substring(keyIndex + scopeKey.Length + 1, valueLength);
                                    }

                                    // Parsed the same way as the branch value, with the Deffice()
                                    // key.
                                    scopeKey = MellatroEncoder.Deffice();
                                    keyIndex = fields[1].IndexOf(scopeKey);
                                    if (keyIndex > -1)
                                    {
                                        rest = fields[1].Substring(keyIndex + scopeKey.Length + 1);
                                        int valueLength = rest.IndexOf(MellatroEncoder.Separatore());
                                        Department = fields[1].Substring(keyIndex + scopeKey.Length + 1, valueLength);
                                    }

                                    // Parsed the same way as the branch value, with the Sjuflke()
                                    // key.
                                    scopeKey = MellatroEncoder.Sjuflke();
                                    keyIndex = fields[1].IndexOf(scopeKey);
                                    if (keyIndex > -1)
                                    {
                                        rest = fields[1].Substring(keyIndex + scopeKey.Length + 1);
                                        int valueLength = rest.IndexOf(MellatroEncoder.Separatore());
                                        Section = fields[1].Substring(keyIndex + scopeKey.Length + 1, valueLength);
                                    }
                                }
                            }
                        }

                        // A rights value without MellatroEncoder.Separatore() signs the user out.
                        // This applies to Unlock() and to any rights taken from the mapping.
                        if (Rights.IndexOf(MellatroEncoder.Separatore()).Equals(-1))
                        {
                            new Authentication().AuthenticateSignOut();
                        }

                        // Locked rights turn the whole page read-only through SetEnabled.
                        if (Rights.Equals(MellatroEncoder.Lock()))
                        {
                            SetEnabled(controls);
                        }
                    }
                }
            }

            #endregion
        }

        // Reached on every path that was not signed out. The grid row handlers read this value
        // later in the request.
        Authentication.Rights = Rights;
    }

    /// <summary>
    /// Works depth-first: the children are handled before the control itself. An HtmlTable whose ID
    /// equals MellatroEncoder.Reserve() is hidden. ImageButtons are hidden and TextBoxes become
    /// read-only. In a GridView, command columns and template columns with empty header text are
    /// hidden, along with its LinkButtons.
    /// </summary>
    private void SetEnabled(ControlCollection collection)
    {
        foreach (Control control in collection)
        {
            if (control.HasControls())
            {
                SetEnabled(control.Controls);
            }

            if (control is HtmlTable)
            {
                if (control.ID != null)
                {
                    if (control.ID.Equals(MellatroEncoder.Reserve()))
                    {
                        control.Visible = false;
                        // The table's children have already been processed, so only the type
                        // checks below are skipped.
                        continue;
                    }
                }
            }

            if (control is ImageButton)
            {
                control.Visible = false;
            }
            else if (control is TextBox)
            {
                ((TextBox)control).ReadOnly = true;
            }
            else if (control is GridView)
            {
                GridView gridView = (GridView)control;
                for (int iter = 0; iter < gridView.Columns.Count; iter++)
                {
                    if (gridView.Columns[iter] is CommandField)
                    {
                        gridView.Columns[iter].Visible = false;
                    }
                    else if (gridView.Columns[iter] is TemplateField)
                    {
                        if (gridView.Columns[iter].HeaderText.Equals(string.Empty))
                        {
                            gridView.Columns[iter].Visible = false;
                        }
                    }
                }

                // Only the rows the grid holds at this point are reached. Rows bound later keep
                // their LinkButtons.
                SetLinkButton(gridView.Controls);
            }
        }
    }

    /// <summary>
    /// Only LinkButtons without child controls are hidden. A control that has children is searched,
    /// but it is not hidden itself.
    /// </summary>
    private void SetLinkButton(ControlCollection collection)
    {
        foreach (Control control in collection)
        {
            if (control.HasControls())
            {
                SetLinkButton(control.Controls);
            }
            else if (control is LinkButton)
            {
                control.Visible = false;
            }
        }
    }

    /// <summary>
    /// Authorise a treeview
    /// </summary>
    /// <param name="treeView">the treeview to check</param>
    public void AuthoriseTreeView(TreeView treeView)
    {
        // Uses the same mapping lookup as AuthoriseRequest, but for any user, not just
        // supervisors. If no single mapping row exists, or the filter lacks the user name, every
        // node is removed.
        DataSet dataSet = new DataSet();

        string filter = string.Empty;
        string whereClause = MellatroEncoder.Nid();

        object[,] Keys = new object[1, 2];
        Keys[0, 0] = MellatroEncoder.EmployeeLevel();
        Keys[0, 1] = Authentication.UserName;

        if (ResourceData.DataSet(dataSet, MellatroEncoder.Map(), whereClause, Keys))
        {
            if (dataSet.Tables[MellatroEncoder.Map()].Rows.Count.Equals(1))
            {
                if (!dataSet.Tables[MellatroEncoder.Map()].Rows[0][MellatroEncoder.Info()].ToString().Equals(string.Empty))
                {
                    filter = ResourceData.ReverseString(dataSet.Tables[MellatroEncoder.Map()].Rows[0][MellatroEncoder.Info()].ToString(), MellatroEncoder.Asterisco("Point"));
                }
            }
        }

        if (filter.Equals(string.Empty) || !filter.Contains(Authentication.UserName))
        {
            treeView.Nodes.Clear();
            return;
        }

        ServerUserHelper(treeView.Nodes, filter);
    }

    /// <summary>
    /// Authorize treeview using the mapping filter
    /// </summary>
    private void ServerUserHelper(TreeNodeCollection collection, string filter)
    {
        // Walks the nodes backwards, so RemoveAt does not shift the indexes still to be visited. A
        // node stays when its Value occurs anywhere in filter as a substring, so "rep" survives if
        // the filter contains "reports". An empty Value is always found, so that node always
        // stays. Removing a node drops its whole subtree, and kept nodes have their children
        // filtered the same way.
        int position = 0;
        for (int iter = collection.Count - 1; iter > -1; iter--)
        {
            position = filter.IndexOf(collection[iter].Value);
            if (position < 0)
            {
                collection.RemoveAt(iter);
            }
            else if (collection[iter].ChildNodes.Count > 0)
            {
                ServerUserHelper(collection[iter].ChildNodes, filter);
            }
        }
    }

    /// <summary>
    /// Authorize ImageButton of grid
    /// </summary>
    /// <param name="controls">ControlCollection of GridView</param>
    public void GridViewLinkButton1(ControlCollection controls)
    {
        // Leaf LinkButtons that have an ID get two attributes from MellatroEncoder. They are
        // hidden when Authentication.Rights equals Lock(). LinkButtons without an ID are left
        // untouched.
        foreach (Control control in controls)
        {
            if (control.HasControls())
            {
                GridViewLinkButton1(control.Controls);
            }
            else if (control is LinkButton)
            {
                // Reset header text for status and Activation
                if (control.ID != null)
                {
                    ((LinkButton)control).Attributes.Add(MellatroEncoder.Hcmd(), MellatroEncoder.Activation());
                    ((LinkButton)control).Attributes.Add(MellatroEncoder.Cjer_Kwcn(), MellatroEncoder.Cjer_Ufdh____());

                    if (Authentication.Rights.Equals(MellatroEncoder.Lock()))
                    {
                        control.Visible = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Authorize ImageButton of grid
    /// </summary>
    /// <param name="e">Password RowDataBound Details</param>
    public void RowDataBoundClick1(object sender, GridViewRowEventArgs e)
    {
        // Authorise Password Control
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Handles data rows only; header, footer and pager rows are skipped. With no earlier
            // AuthoriseRequest, Authentication.Rights is empty, so the Reserve() branch is taken.
            e.Row.Attributes[MellatroEncoder.Hcmd()] = MellatroEncoder.Key();
            e.Row.Attributes[MellatroEncoder.Cjer_Kwcn()] = MellatroEncoder.CjerP_WcnDKP_U();

            if (Authentication.Rights.Equals(MellatroEncoder.Read()))
            {
                e.Row.Attributes[MellatroEncoder.Hcmd()] += MellatroEncoder.RushiSend();

                // Cell 0 is left out. Every other cell gets an attribute built from the grid ID
                // and the row index.
                for (int iter = 1; iter < e.Row.Cells.Count; iter++)
                {
                    e.Row.Cells[iter].Attributes[MellatroEncoder.Hcmd()] = string.Concat(
                        MellatroEncoder.AsychongfashuscjerorcabLawa(), ((GridView)sender).ID, MellatroEncoder.Cjerorcabs(), e.Row.RowIndex, MellatroEncoder.Teqdicg____());
                }
                return;
            }

            e.Row.Attributes[MellatroEncoder.Hcmd()] += MellatroEncoder.Reserve();
        }
    }

    /// <summary>
    /// Authorize Select document of grid
    /// </summary>
    /// <param name="e">Password RowDataBound Details</param>
    public void RowDataBoundSelect1(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Cell 0 must have text. Only rows whose first character sorts after '/' are handled,
            // such as digits and letters. A blank cell rendered as "&nbsp;" starts with '&' and is
            // skipped.
            if (e.Row.Cells[0].Text[0] > '/')
            {
                e.Row.Attributes.Add(MellatroEncoder.Height_Hcmdh_____(), MellatroEncoder.Height_JwcnTmf___());
                e.Row.Attributes[MellatroEncoder.Hcmd()] = MellatroEncoder.Key();
                e.Row.Attributes[MellatroEncoder.Cjer_Kwcn()] = MellatroEncoder.CjerP_WcnRTKT_U();

                if (Authentication.Rights.Equals(MellatroEncoder.Read()))
                {
                    e.Row.Attributes[MellatroEncoder.Hcmd()] += MellatroEncoder.RushiSend();

                    // The Cjer_Kwcn() attribute is replaced with one that embeds the cell 0 text.
                    e.Row.Attributes[MellatroEncoder.Cjer_Kwcn()] = string.Concat(
                        MellatroEncoder.Frsp_Ngif_Tcn____(), e.Row.Cells[0].Text, MellatroEncoder.Cjer_Kgyr_Dlif_Md_());
                    return;
                }

                e.Row.Attributes[MellatroEncoder.Hcmd()] += MellatroEncoder.Reserve();
            }
        }
    }

    /// <summary>
    /// Authorize DropDownList of grid
    /// </summary>
    /// <param name="sender">DropDownList</param>
    /// <param name="e">DropDownList RowDataBound Details</param>
    public void RowDataBoundDDL1(object sender, GridViewRowEventArgs e)
    {
        // Authorise DropDown Control
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            e.Row.Attributes[MellatroEncoder.Hcmd()] = MellatroEncoder.Onchange();
            e.Row.Attributes[MellatroEncoder.Cjer_Kwcn()] = MellatroEncoder.CjerP_WcnDKP_U();

            // The final Cjer_Kwcn() value combines the grid ID, the row index and the cell 0 text.
            // The value assigned just above is replaced by it.
            e.Row.Attributes[MellatroEncoder.Cjer_Kwcn()] = string.Concat(new object[] {
                MellatroEncoder.NjOndhas_Qfcn____R_nctdes_Jc_lewa(), ((GridView)sender).ID, MellatroEncoder.Hjer_KbudTaif(), e.Row.RowIndex.ToString(), MellatroEncoder.Hjer_KbudTaif(), e.Row.Cells[0].Text, MellatroEncoder.Hjer_KbudEnd(), ((GridView)sender).ID, MellatroEncoder.Cjerorcabs(), e.Row.RowIndex, MellatroEncoder.Teqdicg____() });
        }
    }
}
