using Xamarin.Forms;
using System.Linq;

namespace MibeTec
{
	public class TabMain : TabbedPage
	{
		public TabMain ()
		{
			Children.Add (
				new MibeTec.Controls.TabBase(new Home()) { Title = "Home", Icon = "home.png" , TabPagesType = TabPages.Home});
			Children.Add (
				new MibeTec.Controls.TabBase(new TeeTimes()) { Title = "Tee Times", Icon = "teetimes.png" , TabPagesType = TabPages.TeeTimes});
			// The wallet tab is only added when MibeTecEnabled is true at construction; later
			// changes to the setting do not add or remove it.
			if (Session.MySession.MibeTecEnabled) {
				Children.Add (
					new MibeTec.Controls.TabBase(new MibeTecPage()) { Title = Session.MySession.MibeTecShortName, Icon = "wallet.png", TabPagesType = TabPages.MibeTec });
			}

			Children.Add (
				new MibeTec.Controls.TabBase(new Profile()) { Title = "Me", Icon = "profile.png", TabPagesType = TabPages.Me });

		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
		}

		/// <summary>
		/// Does nothing when no tab has the requested type, such as the wallet tab when it was
		/// never added.
		/// </summary>
		public void SwitchToTab(TabPages page){
			var tabBase = Children.OfType<MibeTec.Controls.TabBase>()
				.Where(p => p.TabPagesType == page).FirstOrDefault();

			if (tabBase != null)
				CurrentPage = tabBase;
		}
	}
}
