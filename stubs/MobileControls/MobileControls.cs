// Stand-in for ASP.NET's mobile controls (System.Web.UI.MobileControls): Mono's System.Web.Mobile.dll
// holds no types. Only what the mobile pages use, each control rendering and posting back like its
// Web Forms counterpart.
namespace System.Web.UI.MobileControls
{
	public class MobilePage : System.Web.UI.Page
	{
		public void RedirectToMobilePage(string url)
		{
			Response.Redirect(url);
		}
	}

	public class Form : System.Web.UI.HtmlControls.HtmlForm { }

	public class Label : System.Web.UI.WebControls.Label { }

	public class TextBox : System.Web.UI.WebControls.TextBox { }

	public class Command : System.Web.UI.WebControls.Button { }

	public class Link : System.Web.UI.WebControls.HyperLink { }

	// Text is written as markup, as the pages put <br> into it.
	public class TextView : System.Web.UI.WebControls.Literal { }
}
