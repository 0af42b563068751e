using System.Linq;
using MibeTec.Model;
using Xamarin.Forms;
using XLabs.Platform.Device;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// Job 1: the first start registers the device and reads the facility, then offers sign up
	/// and sign in.
	/// </summary>
	[Collection("App")]
	public class FirstStartTests
	{
		readonly AppFixture app;

		public FirstStartTests(AppFixture app)
		{
			this.app = app;
		}

		[Fact]
		public void StartShowsAccountSetupAfterRegisteringTheDevice()
		{
			var setup = Assert.IsType<AccountSetup>(app.Launched);
			Assert.True(setup.FindByName<Button>("SignUpButton").IsVisible);
			Assert.True(setup.FindByName<Button>("SignInButton").IsVisible);
			Assert.False(((AccountSetupModel)setup.BindingContext).IsWaiting);
			Assert.Contains(app.State.Devices, d => d.DeviceId == AndroidDevice.CurrentDevice.Id);
		}
	}
}
