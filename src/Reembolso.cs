/*
 * Lists reembolsos in a paged grid filtered by the search box. Searching, paging and deleting each
 * rebind through CarregarReembolsos, while Incluir and the alter buttons send the user to
 * CadastroReembolso.aspx.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Sigee
{
    // Code-behind of Reembolso.aspx, whose controls ASP.reembolso_aspx builds.
    public class Reembolso : Page
    {
        protected MultiView multiview;
        protected View view;
        protected TextBox txtPesquisar;
        protected Button btnPesquisar;
        protected Panel pnlAviso;
        protected Label lblAviso;
        protected GridView grdReembolsos;
        protected Button btnIncluir;

        /// <summary>
        /// pt-BR makes the grid show comma decimals and day-first dates, as in R$ 45,50 and
        /// 03/11/2026.
        /// </summary>
        protected override void InitializeCulture()
        {
            Culture = "pt-BR";
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            multiview.SetActiveView(view);
            if (!IsPostBack)
            {
                CarregarReembolsos();
            }
        }

        // Binds with the keyword in the box, so that paging and deleting stay within the search.
        private void CarregarReembolsos()
        {
            grdReembolsos.DataSource = new ReembolsoDAO().Listar(txtPesquisar.Text);
            grdReembolsos.DataBind();
        }

        private void MostrarAviso(string mensagem)
        {
            lblAviso.Text = mensagem;
            pnlAviso.Visible = true;
        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            // A new search starts at the first page, so a shorter result is never asked for a page
            // past its end.
            grdReembolsos.PageIndex = 0;
            CarregarReembolsos();
            // Rows counts only the shown page, which after the reset is the first one, so zero
            // means no match at all.
            if (grdReembolsos.Rows.Count == 0)
            {
                MostrarAviso("Nenhum reembolso encontrado.");
            }
        }

        protected void grdReembolsos_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            grdReembolsos.PageIndex = e.NewPageIndex;
            CarregarReembolsos();
        }

        protected void grdReembolsos_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // RowIndex counts within the shown page; the code is read from the text of that row's
            // first cell.
            new ReembolsoDAO().Excluir(Convert.ToInt32(grdReembolsos.Rows[e.RowIndex].Cells[0].Text));
            CarregarReembolsos();
            MostrarAviso("Reembolso excluído.");
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            Response.Redirect("CadastroReembolso.aspx");
        }

        protected void btnAlterar_Click(object sender, ImageClickEventArgs e)
        {
            Response.Redirect("CadastroReembolso.aspx?cod=" + ((ImageButton)sender).CommandArgument);
        }
    }
}
