/*
 * Translates the text of an ASP.NET page's controls from file-based .resources files. The resource
 * key is usually a control's ID, but can be a node value, data field, sort expression or command
 * name, and the existing text is kept when no entry is found. ControlsString walks the form's
 * controls and takes the culture from the request cookie when none is passed. It sets the thread's
 * cultures so that GetString looks up that culture, and hands the ContentHead placeholder to
 * ContentPlaceHolderString, which also flips the tblMain table's direction for Arabic cultures and
 * relabels or hides grid columns. The resource manager and master menu name are static and shared
 * by all requests, while the cookie culture lives in the request's Items.
 */
using System;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Resources;

public partial class ResourceText
{
    /// <summary>
    /// Shared by every request in the application; GetString creates it on first use and keeps it
    /// from then on.
    /// </summary>
    private static ResourceManager m_rm;
    /// <summary>
    /// The culture read from the request's cookie is kept with the request, so concurrent requests
    /// never see each other's; a request that read none gets "en-US".
    /// </summary>
    private static string m_culture
    {
        get { return (string)HttpContext.Current.Items["ResourceText.Culture"] ?? "en-US"; }
        set { HttpContext.Current.Items["ResourceText.Culture"] = value; }
    }
    /// <summary>
    /// Shared by all requests, unlike m_culture; ContentPlaceHolderString copies the
    /// application-wide GridViewMenu value into it and uses it as the prefix of hidden grid column
    /// headers.
    /// </summary>
    private static string m_cultureMaster = "en-US";

    /// <summary>
    /// Builds the resource manager over the application's Resources folder; it reads
    /// HttpContext.Current, so it only works while a request is being handled.
    /// </summary>
    public static void InitializeResources()
    {
        // Forward slashes become backslashes and the folder name is appended, so "C:/Site/"
        // becomes "C:\Site\Resources\".
        string path = HttpContext.Current.Request.PhysicalApplicationPath.Trim().Replace("/", "\\");
        path += "Resources\\";
        // With base name "resources" the manager reads resources.resources for neutral text and
        // resources.<culture>.resources for each culture from that folder; null keeps the default
        // ResourceSet type.
        m_rm = ResourceManager.CreateFileBasedResourceManager("resources", path, null);
        // Keys match without regard to case, so the key "LBLNAME" finds an entry written as
        // "lblName".
        m_rm.IgnoreCase = true;

    }

    /// <summary>
    /// Initialize the controls in the page with the specified culture.
    /// </summary>
    /// <param name="controls">The control of the form tag Controls</param>
    public static void InitializeCulture(System.Web.UI.ControlCollection controls, string culture)
    {
        // With a collection, only the cookie culture is read into m_culture and the thread is left
        // alone; with null, the thread's UI and formatting cultures are set to the culture
        // argument instead.
        if (controls != null)
        {
            // The collection must hold at least one control, since its first entry is read without
            // a count check.
            if (controls[0] is MasterPage)
            {
                MasterPage page = (MasterPage)controls[0];

                HttpCookie cookie = page.Request.Cookies["WebTimeAttendance"];
                // A missing cookie, a missing Culture value or one that names no culture sets
                // m_culture to "en-US".
                if (cookie != null && cookie["Culture"] != null && Array.Exists(System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures), c => c.Name == cookie["Culture"]))
                    m_culture = cookie["Culture"];
                else
                    m_culture = "en-US";
            }
            else
            {
                // When the first control is not a master page, the search climbs two parents up
                // and retries on that level's controls; it stops, leaving m_culture at its
                // default, once no grandparent with children is left.
                if (controls[0].Parent.Parent != null && controls[0].Parent.Parent.HasControls())
                {
                    InitializeCulture(controls[0].Parent.Parent.Controls, culture);
                }
            }
        }
        else
        {
            // A new CultureInfo is created only when the name differs from the thread's current
            // one, so repeated calls with the same culture change nothing.
            if (!culture.Equals(Thread.CurrentThread.CurrentUICulture.Name))
            {
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
            }

            if (!culture.Equals(Thread.CurrentThread.CurrentCulture.Name))
            {
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
            }
        }

    }
    /// <summary>
    /// Conrols the specific name and culture
    /// </summary>
    /// <param name="controls"></param>
    /// <param name="culture"></param>
    public static void ControlsString(System.Web.UI.ControlCollection controls, string culture)
    {
        //default value for culture is the main culture
        if (culture == String.Empty)
        {
            // An empty culture is resolved from the cookie of this request.
            InitializeCulture(controls, culture);
            culture = m_culture;
        }

        // GetString looks keys up in the thread's UI culture, so the culture must be set before
        // any control below is translated.
        if (!culture.Equals(Thread.CurrentThread.CurrentUICulture.Name))
        {
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
        }

        if (!culture.Equals(Thread.CurrentThread.CurrentCulture.Name))
        {
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
        }

        foreach (Control control in controls)
        {
            // A control with children is only walked into and never translated itself, so a Label
            // that holds child controls keeps its text.
            if (control.HasControls())
            {
                ControlsString(control.Controls, culture);
                continue;
            }

            // This lookup runs for every leaf directly under the form, so the ContentHead
            // placeholder is translated once per such leaf.
            if (control.Parent is HtmlForm)
            {

                ContentPlaceHolder ctPlcHolder = (ContentPlaceHolder)((HtmlForm)control.Parent).FindControl("ContentHead");
                if (ctPlcHolder != null)
                {
                    ContentPlaceHolderString(ctPlcHolder.Controls, culture);
                }
            }

            // Only the first matching type in this chain is translated; the CheckBox branch also
            // covers controls derived from CheckBox.
            if (control is TreeView)
            {
                TreeView view = (TreeView)control;
                TreeViewString(view.Nodes);
            }
            else if (control is RequiredFieldValidator)
            {
                RequiredFieldValidator temp = (RequiredFieldValidator)control;
                // A control without an ID keeps its text, because looking up a null key throws and
                // GetString returns the fallback.
                temp.ErrorMessage = GetString(temp.ID, temp.ErrorMessage);
            }
            else if (control is Label)
            {
                Label temp = (Label)control;
                temp.Text = GetString(temp.ID, temp.Text);
            }
            else if (control is Button)
            {
                Button temp = (Button)control;
                temp.Text = GetString(temp.ID, temp.Text);
            }
            else if (control is LinkButton)
            {
                LinkButton temp = (LinkButton)control;
                temp.Text = GetString(temp.ID, temp.Text);
            }
            else if (control is CheckBox)
            {
                CheckBox temp = (CheckBox)control;
                temp.Text = GetString(temp.ID, temp.Text);
            }
            else if (control is Literal)
            {
                Literal temp = (Literal)control;
                temp.Text = GetString(temp.ID, temp.Text);
            }
            else if (control is HiddenField)
            {
                HiddenField temp = (HiddenField)control;
                temp.Value = GetString(temp.ID, temp.Value);
            }
            else if (control is HtmlInputButton)
            {
                HtmlInputButton temp = (HtmlInputButton)control;
                temp.Value = GetString(temp.ID, temp.Value);
            }
            else if (control is HtmlInputHidden)
            {
                HtmlInputHidden temp = (HtmlInputHidden)control;
                temp.Value = GetString(temp.ID, temp.Value);
            }

            // Labels and link buttons whose ID starts with "Label-" get the attributes
            // jewellerytext1 and jewellerytext2, after any translation above.
            if (control is Label)
            {
                Label myControl = (Label)control;
                if (myControl.ID != null)
                {
                    if (myControl.ID.StartsWith("Label-"))
                    {
                        myControl.Attributes.Add("jewellerytext1", "jewellerytext1");
                        myControl.Attributes.Add("jewellerytext2", "jewellerytext2");
                    }
                }
            }
            if (control is LinkButton)
            {
                LinkButton myControl = (LinkButton)control;
                if (myControl.ID != null)
                {
                    if (myControl.ID.StartsWith("Label-"))
                    {
                        myControl.Attributes.Add("jewellerytext1", "jewellerytext1");
                        myControl.Attributes.Add("jewellerytext2", "jewellerytext2");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the entry for key in the thread's current UI culture, with the ResourceManager
    /// falling back through parent cultures to the neutral file. If no entry exists, the key is
    /// null or the files cannot be read, text comes back unchanged, e.g. a missing "btnSave" leaves
    /// "Save" as it was.
    /// </summary>
    public static string GetString(string key, string text)
    {
        // The manager is created lazily here, so callers need not call InitializeResources first.
        if (m_rm == null)
            InitializeResources();
        try
        {
            if (m_rm != null)
            {
                string sendText = m_rm.GetString(key);
                // A key with no entry comes back as null; throwing sends that case to the same
                // catch that returns the fallback text.
                if (sendText == null)
                    throw new Exception();
                return sendText;
            }
            return text;
        }
        catch
        {
            return text;
        }
    }

    /// <summary>
    /// Walks the tree depth first, using each node's Value as the key and its current Text as the
    /// fallback.
    /// </summary>
    private static void TreeViewString(TreeNodeCollection nodes)
    {
        foreach (TreeNode node in nodes)
        {
            node.Text = GetString(node.Value, node.Text);
            if (node.ChildNodes.Count > 0)
                TreeViewString(node.ChildNodes);
        }
    }

    /// <summary>
    /// Conrols the specific name and culture
    /// </summary>
    /// <param name="controls"></param>
    /// <param name="culture"></param>
    public static void ContentPlaceHolderString(System.Web.UI.ControlCollection controls, string culture)
    {
        //default value for culture is the main culture
        if (culture == String.Empty)
        {
            InitializeCulture(controls, culture);
            culture = m_culture;
        }

        // The first authenticated request stores "en-US" before the database call, so a failed or
        // empty lookup still leaves a value and the lookup is not repeated. An anonymous request
        // before that leaves m_cultureMaster as it was.
        if (HttpContext.Current.Application["GridViewMenu"] == null)
        {
            if (HttpContext.Current.User != null)
            {
                if (HttpContext.Current.User.Identity.IsAuthenticated)
                {
                    HttpContext.Current.Application["GridViewMenu"] = "en-US";
                    object data = null;
                    if (GetStringDB("CompanyMenu", null, ref data) && data != null)
                    {
                        // Spaces are removed anywhere in the value, so " My Menu " is stored as
                        // "MyMenu".
                        HttpContext.Current.Application["GridViewMenu"] = Convert.ToString(data).Trim().Replace(" ", "");
                    }
                    m_cultureMaster = Convert.ToString(HttpContext.Current.Application["GridViewMenu"]);
                }
            }
        }
        else
        {
            m_cultureMaster = Convert.ToString(HttpContext.Current.Application["GridViewMenu"]);
        }

        // Only the UI culture is set here, which is all GetString needs; the formatting culture is
        // left as it is.
        if (!culture.Equals(Thread.CurrentThread.CurrentUICulture.Name))
        {
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
        }

        foreach (Control control in controls)
        {
            if (control is HtmlTable)
            {
                HtmlTable table = (HtmlTable)control;
                // A table without an ID is not tblMain.
                if (table.ID != null && table.ID.Trim() == "tblMain")
                {
                    // Any culture whose name starts with "ar" turns the table right to left; the
                    // swap only changes the exact text "direction:ltr;" or "direction:rtl;",
                    // written without spaces.
                    if (culture.StartsWith("ar"))
                        table.Attributes["style"] = table.Attributes["style"].Replace("direction:ltr;", "direction:rtl;");
                    else
                        table.Attributes["style"] = table.Attributes["style"].Replace("direction:rtl;", "direction:ltr;");
                }
            }

            if (control is GridView)
            {
                GridView grid = (GridView)control;

                for (int i = 0; i < grid.Columns.Count && grid.Rows.Count >= 0; i++)
                {
                    // Each column kind takes its key from a different property: DataField for
                    // bound fields, SortExpression for template fields and CommandName for button
                    // fields.
                    if (grid.Columns[i] is BoundField)
                    {
                        BoundField field = (BoundField)grid.Columns[i];
                        field.HeaderText = GetString(field.DataField, field.HeaderText);
                        // A data field with "(" or "-" after its first character gets a prefixed
                        // header and is hidden; with m_cultureMaster "en-US", "Sum(Hours)" gives
                        // "en-US.value" and "In-Time" gives "en-US.time". "(" is tested first, so
                        // a field with both gets ".value".
                        if (field.DataField.IndexOf("(") > 0)
                        {
                            field.HeaderText = String.Format("{0}.{1}", m_cultureMaster, "value");
                            field.Visible = false;
                        }
                        else if (field.DataField.IndexOf("-") > 0)
                        {
                            field.HeaderText = String.Format("{0}.{1}", m_cultureMaster, "time");
                            field.Visible = false;
                        }

                    }
                    else if (grid.Columns[i] is TemplateField)
                        grid.Columns[i].HeaderText = GetString(((TemplateField)grid.Columns[i]).SortExpression, grid.Columns[i].HeaderText);
                    else if (grid.Columns[i] is CommandField)
                    {
                        if (((CommandField)grid.Columns[i]).ShowEditButton && grid.HeaderRow != null)
                        {
                            // The edit column header is written into the rendered header row, which
                            // an unbound grid does not have yet.
                            grid.HeaderRow.Cells[i].Text = GetString("EDIT", grid.Columns[i].HeaderText);
                        }
                    }
                    else if (grid.Columns[i] is ButtonField)
                        grid.Columns[i].HeaderText = GetString(((ButtonField)grid.Columns[i]).CommandName, grid.Columns[i].HeaderText);
                }
            }

            else if (control is DetailsView)
            {
                DetailsView dv = (DetailsView)control;
                // In edit mode the label cell of the rendered table is rewritten as well; field i
                // sits in row i + 1 of the first child table, so field 0 is written to row 1.
                for (int i = 0; i < dv.Fields.Count; i++)
                {
                    if (dv.Fields[i] is BoundField)
                    {
                        dv.Fields[i].HeaderText = GetString(((BoundField)dv.Fields[i]).DataField, dv.Fields[i].HeaderText);
                        if (dv.CurrentMode == DetailsViewMode.Edit)
                        {
                            //change the edit mode
                            ((Table)dv.Controls[0]).Rows[i + 1].Cells[0].Text = GetString(((BoundField)dv.Fields[i]).DataField, dv.Fields[i].HeaderText);
                        }

                    }
                    else if (dv.Fields[i] is TemplateField)
                    {
                        ((TemplateField)dv.Fields[i]).ItemTemplate = new RolesContainer();
                        // Each template field's item template is replaced with a new
                        // RolesContainer before its header is translated by SortExpression.
                        dv.Fields[i].HeaderText = GetString(((TemplateField)dv.Fields[i]).SortExpression, dv.Fields[i].HeaderText);
                        if (dv.CurrentMode == DetailsViewMode.Edit)
                        {
                            //change the edit mode
                            ((Table)dv.Controls[0]).Rows[i + 1].Cells[0].Text = GetString(((TemplateField)dv.Fields[i]).SortExpression, dv.Fields[i].HeaderText);
                        }
                    }
                }
            }
            else if (control is Label)
            {
                Label label = (Label)control;
                label.Text = GetString(label.ID, label.Text);
            }
            // Unlike ControlsString, a control is handled here before its children, so a grid or
            // table that holds controls is both translated and walked into.
            if (control.HasControls())
            {
                ContentPlaceHolderString(control.Controls, culture);
            }
        }
    }
}
