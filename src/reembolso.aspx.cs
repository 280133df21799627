/*
 * Builds the control tree for a reimbursement search and list page inside the site master page.
 * FrameworkInitialize registers a content template, and the master page calls it to build a
 * MultiView holding one View. That View has a keyword search box, a hidden notice panel, a paged
 * grid of reimbursements and an include button, separated by literal HTML. Each builder stores its
 * control in a base-class field such as txtPesquisar or grdReembolsos and wires events to handlers
 * inherited from Reembolso. Grid cells are filled during data binding through Eval on each row's
 * data item.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sigee;

namespace ASP
{
    /// <summary>
    /// Inherits the event handlers and control fields that the builders below fill in, so those
    /// fields are only set once the content template has run.
    /// </summary>
    public class reembolso_aspx : Reembolso
    {
        public reembolso_aspx()
        {
            // ASP.NET resolves "~" and relative paths against this path, including the master page
            // file and image URLs set below.
            AppRelativeVirtualPath = "~/Reembolso.aspx";
        }

        /// <summary>
        /// Runs before PreInit, which is early enough for MasterPageFile to be assigned.
        /// "cphConteudoPrincipal" must match a ContentPlaceHolder ID in the master page, or the
        /// content cannot be placed.
        /// </summary>
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            Title = "";
            MasterPageFile = "~/SigeeMaster.Master";
            // Runs before any control is built, so the culture it sets applies to later currency
            // and number formatting in the grid.
            InitializeCulture();
            AddContentTemplate("cphConteudoPrincipal", new CompiledTemplateBuilder(BuildConteudoPrincipal));
            ((IParserAccessor)this).AddParsedSubObject(new LiteralControl("\r\n"));
        }

        /// <summary>
        /// Called when the master page instantiates the content template. The container is the
        /// placeholder's control, so everything built here renders inside it.
        /// </summary>
        private void BuildConteudoPrincipal(Control container)
        {
            IParserAccessor parser = container;
            parser.AddParsedSubObject(CreateLiteral("\r\n    "));
            parser.AddParsedSubObject(BuildMultiview());
            parser.AddParsedSubObject(CreateLiteral("\r\n"));
        }

        /// <summary>
        /// Setting TemplateControl ties literals created inside templates to this page, so paths
        /// and skins resolve against it.
        /// </summary>
        private LiteralControl CreateLiteral(string text)
        {
            LiteralControl literal = new LiteralControl(text);
            literal.TemplateControl = this;
            return literal;
        }

        private MultiView BuildMultiview()
        {
            MultiView control = new MultiView();
            multiview = control;
            control.TemplateControl = this;
            control.ID = "multiview";
            IParserAccessor parser = control;
            parser.AddParsedSubObject(new LiteralControl("\r\n        "));
            parser.AddParsedSubObject(BuildView());
            parser.AddParsedSubObject(new LiteralControl("\r\n    "));
            return control;
        }

        /// <summary>
        /// Controls render in the order they are added. The literal markup opens and closes the
        /// surrounding div elements across several calls, so any control inserted between them must
        /// keep the opening and closing tags balanced.
        /// </summary>
        private View BuildView()
        {
            View control = new View();
            view = control;
            control.ID = "view";
            IParserAccessor parser = control;
            parser.AddParsedSubObject(new LiteralControl(
                "\r\n<div class=\"row mt\">\r\n<div class=\"col-lg-12\">\r\n<div class=\"form-panel\">\r\n" +
                "<h4 class=\"mb title\">Pesquisar\r\n</h4>\r\n<div class=\"row\">\r\n<div class=\"col-lg-12\">\r\n" +
                "<div class=\"form-panel\">\r\n<div class=\"form-horizontal style-form\">\r\n<div class=\"form-group\">\r\n" +
                "<label class=\"col-sm-2 col-sm-2 control-label\">\r\nPalavra-chave:\r\n</label>\r\n<div class=\"col-sm-10\">\r\n"));
            parser.AddParsedSubObject(BuildTxtPesquisar());
            parser.AddParsedSubObject(new LiteralControl(
                "\r\n</div>\r\n</div>\r\n<p style=\"text-align: center\">\r\n"));
            parser.AddParsedSubObject(BuildBtnPesquisar());
            parser.AddParsedSubObject(new LiteralControl(
                "\r\n</p>\r\n</div>\r\n</div>\r\n</div>\r\n</div>\r\n</div>\r\n</div>\r\n</div>\r\n&nbsp;\r\n" +
                "<div class=\"row mt\">\r\n<div class=\"col-lg-12\">\r\n"));
            // The notice panel sits above the list panel and is hidden until code sets it visible.
            parser.AddParsedSubObject(BuildPnlAviso());
            parser.AddParsedSubObject(new LiteralControl(
                "\r\n<div class=\"form-panel\">\r\n<h4 class=\"mb title\">Relação de Reembolsos\r\n</h4>\r\n" +
                "<div class=\"row\">\r\n<div class=\"col-lg-12\">\r\n<div class=\"panel panel-default\">\r\n" +
                "<div class=\"panel-body\">\r\n<div class=\"table-responsive\">\r\n"));
            parser.AddParsedSubObject(BuildGrdReembolsos());
            parser.AddParsedSubObject(new LiteralControl(
                "\r\n</div>\r\n</div>\r\n</div>\r\n</div>\r\n</div>\r\n</div>\r\n</div>\r\n</div>\r\n" +
                "<div class=\"row mt\">\r\n<div class=\"col-lg-12\">\r\n<p style=\"text-align: center;\">\r\n"));
            parser.AddParsedSubObject(BuildBtnIncluir());
            parser.AddParsedSubObject(new LiteralControl("\r\n</p>\r\n</div>\r\n</div>\r\n"));
            return control;
        }

        /// <summary>
        /// The base class reads the search keyword through the txtPesquisar field.
        /// </summary>
        private TextBox BuildTxtPesquisar()
        {
            TextBox control = new TextBox();
            txtPesquisar = control;
            control.ApplyStyleSheetSkin(this);
            control.ID = "txtPesquisar";
            control.CssClass = "form-control";
            return control;
        }

        private Button BuildBtnPesquisar()
        {
            Button control = new Button();
            btnPesquisar = control;
            control.ApplyStyleSheetSkin(this);
            control.ID = "btnPesquisar";
            control.Text = "Pesquisar";
            control.CssClass = "btn btn-primary";
            control.Click += btnPesquisar_Click;
            return control;
        }

        /// <summary>
        /// Visible false also hides the child label, so assigning lblAviso text shows nothing
        /// unless pnlAviso is made visible too.
        /// </summary>
        private Panel BuildPnlAviso()
        {
            Panel control = new Panel();
            pnlAviso = control;
            control.ApplyStyleSheetSkin(this);
            control.ID = "pnlAviso";
            control.CssClass = "alert alert-info";
            control.Visible = false;

            Label label = new Label();
            lblAviso = label;
            label.ApplyStyleSheetSkin(this);
            label.ID = "lblAviso";

            IParserAccessor parser = control;
            parser.AddParsedSubObject(new LiteralControl("\r\n"));
            parser.AddParsedSubObject(label);
            parser.AddParsedSubObject(new LiteralControl("\r\n"));
            return control;
        }

        /// <summary>
        /// Columns are declared explicitly, and paging shows 25 rows per page, so 60 records give
        /// pages of 25, 25 and 10. PageIndexChanging and RowDeleting must be handled when the grid
        /// has no data source control, or the postback raises an exception.
        /// </summary>
        private GridView BuildGrdReembolsos()
        {
            GridView control = new GridView();
            grdReembolsos = control;
            control.ApplyStyleSheetSkin(this);
            control.ID = "grdReembolsos";
            control.AutoGenerateColumns = false;
            control.AllowPaging = true;
            control.PageSize = 25;
            control.Width = new Unit(100d, UnitType.Percentage);
            control.GridLines = GridLines.None;
            control.CssClass = "table table-hover";
            control.PagerSettings.Mode = PagerButtons.NumericFirstLast;
            control.PagerStyle.HorizontalAlign = HorizontalAlign.Center;
            control.PagerStyle.VerticalAlign = VerticalAlign.Bottom;
            control.PagerStyle.Font.Size = FontUnit.Medium;

            BoundField codigo = new BoundField();
            codigo.DataField = "CodReembolsoDespesa";
            codigo.HeaderText = "Código Reembolso";
            control.Columns.Add(codigo);

            // The dotted path reads the NomeFunc property of the row's Funcionario object. A null
            // result makes ToString throw during binding.
            control.Columns.Add(CreateLabelField("Funcionario", "lblNomeFuncGrid",
                () => Eval("Funcionario.NomeFunc").ToString()));
            control.Columns.Add(CreateLabelField("Despesa", "lblNomeDespesaGrid",
                () => Eval("TipoDespesa.NomeDespesa").ToString()));
            control.Columns.Add(CreateLabelField("Valor", "lblValorReembolsoGrid",
                () => Convert.ToDouble(Eval("ValorDespesa").ToString()).ToString("c")));
            control.Columns.Add(CreateLabelField("Data", "lblDataGrid",
                () => Convert.ToDateTime(Eval("DtHrCadReembolsoDespesa").ToString()).ToString("dd/MM/yyyy")));

            // Builds the same text as the Situação column but is hidden. A FlagAutorizado of
            // exactly "0" shows "Não Autorizado", and any other value shows "Autorizado".
            TemplateField status = CreateLabelField("Status", "lblStatusGrid",
                () => Eval("FlagAutorizado").ToString().Equals("0") ? "Não Autorizado" : "Autorizado");
            status.Visible = false;
            control.Columns.Add(status);

            // Only the string "0" counts as unpaid. For example, "1" or "True" both display "Sim".
            control.Columns.Add(CreateLabelField("Pago", "lblStatusPgto",
                () => Eval("Pago").ToString().ToLower().Equals("0") ? "Não" : "Sim"));
            control.Columns.Add(CreateLabelField("Situação", "lblStatusAutorizado",
                () => Eval("FlagAutorizado").ToString().Equals("0") ? "Não Autorizado" : "Autorizado"));

            control.Columns.Add(CreateControlField(BuildBtnAlterar));
            control.Columns.Add(CreateControlField(BuildImgDeletar));

            control.RowDeleting += grdReembolsos_RowDeleting;
            control.PageIndexChanging += grdReembolsos_PageIndexChanging;
            return control;
        }

        /// <summary>
        /// The label is built anew for each row when the template is instantiated. Its text
        /// delegate runs in DataBinding, where Eval reads the row currently being bound. The
        /// repeated labelId stays unique because each GridViewRow is its own naming container.
        /// </summary>
        private TemplateField CreateLabelField(string headerText, string labelId, Func<string> text)
        {
            TemplateField field = CreateControlField(delegate
            {
                Label label = new Label();
                label.TemplateControl = this;
                label.ApplyStyleSheetSkin(this);
                label.ID = labelId;
                label.DataBinding += delegate { label.Text = text(); };
                return label;
            });
            field.HeaderText = headerText;
            return field;
        }

        /// <summary>
        /// The null extractor means no two-way bound values are pulled back out of these cells.
        /// Each cell gets the control from createControl, wrapped in line-break literals.
        /// </summary>
        private TemplateField CreateControlField(Func<Control> createControl)
        {
            TemplateField field = new TemplateField();
            field.ItemTemplate = new CompiledBindableTemplateBuilder(delegate(Control container)
            {
                IParserAccessor parser = container;
                parser.AddParsedSubObject(CreateLiteral("\r\n"));
                parser.AddParsedSubObject(createControl());
                parser.AddParsedSubObject(CreateLiteral("\r\n"));
            }, null);
            return field;
        }

        /// <summary>
        /// CommandArgument is set per row at binding time, so btnAlterar_Click can find the clicked
        /// row's CodReembolsoDespesa through the sender.
        /// </summary>
        private Control BuildBtnAlterar()
        {
            ImageButton control = new ImageButton();
            control.TemplateControl = this;
            control.ApplyStyleSheetSkin(this);
            control.ID = "btnAlterar";
            control.ImageUrl = "~/Imagens/1445643087_create.png";
            control.DataBinding += delegate { control.CommandArgument = Eval("CodReembolsoDespesa").ToString(); };
            control.Click += btnAlterar_Click;
            return control;
        }

        /// <summary>
        /// There is no Click handler here. CommandName "Delete" bubbles to the GridView, which
        /// raises RowDeleting for that row. If the user cancels the client-side confirm, it returns
        /// false and the postback is stopped.
        /// </summary>
        private Control BuildImgDeletar()
        {
            ImageButton control = new ImageButton();
            control.TemplateControl = this;
            control.ApplyStyleSheetSkin(this);
            control.ID = "imgDeletar";
            control.ImageUrl = "~/Imagens/1445550190_delete.png";
            control.CommandName = "Delete";
            control.OnClientClick = "return confirm('Deseja excluir esse reembolso?');";
            return control;
        }

        /// <summary>
        /// Posts back to btnIncluir_Click. It sits outside the grid, so it does not depend on which
        /// page of rows is shown.
        /// </summary>
        private Button BuildBtnIncluir()
        {
            Button control = new Button();
            btnIncluir = control;
            control.ApplyStyleSheetSkin(this);
            control.ID = "btnIncluir";
            control.Text = "Incluir";
            control.CssClass = "btn btn-primary";
            control.Click += btnIncluir_Click;
            return control;
        }
    }
}
