<%@ Page Language="C#" MasterPageFile="~/SigeeMaster.Master" Inherits="Sigee.CadastroReembolso" Culture="pt-BR" Title="" %>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
<div class="row mt">
<div class="col-lg-12">
<asp:Panel ID="pnlAviso" runat="server" CssClass="alert alert-info" Visible="false">
<asp:Label ID="lblAviso" runat="server" />
</asp:Panel>
<div class="form-panel">
<h4 class="mb title">Reembolso</h4>
<div class="form-horizontal style-form">
<div class="form-group">
<label class="control-label">Funcionário:</label>
<asp:DropDownList ID="ddlFuncionario" runat="server" CssClass="form-control" DataTextField="NomeFunc" DataValueField="CodFunc" />
</div>
<div class="form-group">
<label class="control-label">Despesa:</label>
<asp:DropDownList ID="ddlTipoDespesa" runat="server" CssClass="form-control" DataTextField="NomeDespesa" DataValueField="CodTipoDespesa" />
</div>
<div class="form-group">
<label class="control-label">Valor:</label>
<asp:TextBox ID="txtValorDespesa" runat="server" CssClass="form-control" />
</div>
<div class="form-group">
<asp:CheckBox ID="chkAutorizado" runat="server" Text="Autorizado" />
<asp:CheckBox ID="chkPago" runat="server" Text="Pago" />
</div>
<p style="text-align: center">
<asp:Button ID="btnSalvar" runat="server" Text="Salvar" CssClass="btn btn-primary" OnClick="btnSalvar_Click" />
</p>
</div>
</div>
</div>
</div>
</asp:Content>
