<%@ Page Language="C#" AutoEventWireup="true" CodeFile="newSaleReportBuDept.aspx.cs" Inherits="Reports_newSaleReportBuDept" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Sale report by Product Group</title>
</head>
<body>
    <form id="form1" runat="server">
        <h2><asp:Label ID="Label1" runat="server" /></h2>
        <asp:Label ID="lbError" runat="server" ForeColor="Red" />
        <p>
            <asp:Label ID="Label2" runat="server" />
            <asp:RadioButton ID="radioMonth" runat="server" GroupName="periodType" AutoPostBack="true" OnCheckedChanged="radioMonth_CheckedChanged" />
            <asp:RadioButton ID="radioYear" runat="server" GroupName="periodType" AutoPostBack="true" OnCheckedChanged="radioYear_CheckedChanged" />
            <asp:RadioButton ID="radioPeriod" runat="server" GroupName="periodType" AutoPostBack="true" OnCheckedChanged="radioPeriod_CheckedChanged" />
        </p>
        <p>
            <asp:DropDownList ID="ddListDay" runat="server" />
            <asp:DropDownList ID="ddListMonth" runat="server" />
            <asp:DropDownList ID="ddListYear" runat="server" />
            <span id="toPeriod" runat="server"> -
                <asp:DropDownList ID="ddListDayTo" runat="server" />
                <asp:DropDownList ID="ddListMonthTo" runat="server" />
                <asp:DropDownList ID="ddListYearTo" runat="server" />
            </span>
        </p>
        <p>
            <asp:Label ID="Label3" runat="server" />
            <asp:DropDownList ID="ddListShop" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddListShop_SelectedIndexChanged" />
        </p>
        <table>
            <tr valign="top">
                <td>
                    <asp:Label ID="Label4" runat="server" />
                    <asp:CheckBoxList ID="chkListGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="chkListGroup_SelectedIndexChanged" />
                </td>
                <td>
                    <asp:Label ID="Label5" runat="server" />
                    <a href="javascript:__doPostBack('ListAllProductDept','')">All</a> |
                    <a href="javascript:__doPostBack('ClearAllProductDept','')">Clear</a>
                    <asp:CheckBoxList ID="chkListCategory" runat="server" OnSelectedIndexChanged="chkListCategory_SelectedIndexChanged" />
                </td>
            </tr>
        </table>
        <p>
            <asp:Button ID="btnReport" runat="server" OnClick="btnReport_Click" />
            <asp:LinkButton ID="LinkButton1" runat="server" OnClick="LinkButton1_Click">Export to Excel</asp:LinkButton>
        </p>
        <div id="showReport" runat="server"></div>
    </form>
</body>
</html>
