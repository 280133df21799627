/*
 * Edits one reembolso through a form page. On the first request it binds the funcionário and tipo
 * de despesa lists from ReembolsoDAO and, when ?cod= is given, loads that row into the controls.
 * On Salvar it parses the value and builds a ReembolsoDespesa from the controls. It hands that to
 * ReembolsoDAO.Salvar, which inserts or updates depending on the code, and then redirects to the
 * list page.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Sigee
{
    // Includes a reembolso, or alters the one whose code is in ?cod=.
    public class CadastroReembolso : Page
    {
        protected Panel pnlAviso;
        protected Label lblAviso;
        protected DropDownList ddlFuncionario;
        protected DropDownList ddlTipoDespesa;
        protected TextBox txtValorDespesa;
        protected CheckBox chkAutorizado;
        protected CheckBox chkPago;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip reloading, so the choices and text sent by the user are not replaced
            // by the stored values before btnSalvar_Click reads them.
            if (IsPostBack)
            {
                return;
            }
            ReembolsoDAO dao = new ReembolsoDAO();
            ddlFuncionario.DataSource = dao.ListarFuncionarios();
            ddlTipoDespesa.DataSource = dao.ListarTiposDespesa();
            // Binding comes first because SelectedValue below can only pick an item that the lists
            // already hold.
            DataBind();
            if (Request.QueryString["cod"] != null)
            {
                ReembolsoDespesa reembolso = dao.Obter(Convert.ToInt32(Request.QueryString["cod"]));
                ddlFuncionario.SelectedValue = reembolso.Funcionario.CodFunc.ToString();
                ddlTipoDespesa.SelectedValue = reembolso.TipoDespesa.CodTipoDespesa.ToString();
                // Under pt-BR this gives a comma, so a stored 120 shows as 120,00 and parses back
                // on Salvar.
                txtValorDespesa.Text = reembolso.ValorDespesa.ToString("0.00");
                chkAutorizado.Checked = reembolso.FlagAutorizado == 1;
                chkPago.Checked = reembolso.Pago == 1;
            }
        }

        protected void btnSalvar_Click(object sender, EventArgs e)
        {
            double valor;
            // The page's pt-BR culture reads the value with a comma, as in 12,50.
            if (!double.TryParse(txtValorDespesa.Text, out valor))
            {
                lblAviso.Text = "Informe o valor da despesa em número, como em 12,50.";
                pnlAviso.Visible = true;
                return;
            }
            // Without ?cod=, Convert.ToInt32(null) gives 0, which makes Salvar insert; the date
            // set here is written only on insert.
            ReembolsoDespesa reembolso = new ReembolsoDespesa
            {
                CodReembolsoDespesa = Convert.ToInt32(Request.QueryString["cod"]),
                Funcionario = new Funcionario { CodFunc = Convert.ToInt32(ddlFuncionario.SelectedValue) },
                TipoDespesa = new TipoDespesa { CodTipoDespesa = Convert.ToInt32(ddlTipoDespesa.SelectedValue) },
                ValorDespesa = valor,
                DtHrCadReembolsoDespesa = DateTime.Now,
                FlagAutorizado = chkAutorizado.Checked ? 1 : 0,
                Pago = chkPago.Checked ? 1 : 0
            };
            new ReembolsoDAO().Salvar(reembolso);
            Response.Redirect("Reembolso.aspx");
        }
    }
}
