using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

public partial class _Message : System.Web.SessionState.IRequiresSessionState
{
    protected uc_top top;
    protected Literal Literal1;
    protected TextBox TBcontent;
    protected TextBox TBusername;
    protected Label lblCompany;
    protected TextBox TBcompany;
    protected TextBox TBmobile;
    protected TextBox TBemail;
    protected TextBox TBsafecode;
    protected ImageButton ImageButton1;
    protected ImageButton ImageButton2;
    protected Repeater RepeaterAleft;
    protected Repeater ReNews;
    protected uc_footer footer;
    protected TextBox key;
    protected HtmlForm form1;
}
