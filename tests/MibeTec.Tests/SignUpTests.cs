using System;
using ELMEREN.MibeTec.Models;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// Job 2: a new player signs up, skips the card and lands on Home with the facility's name.
	/// </summary>
	[Collection("App")]
	public class SignUpTests
	{
		readonly AppFixture app;

		public SignUpTests(AppFixture app)
		{
			this.app = app;
		}

		[Fact]
		public void SignUpLeadsToHome()
		{
			var email = app.SignedInAsNew();
			var screen = app.Screen;

			Assert.IsType<Home>(screen.Page);
			var facility = app.Ask<FacilityInfoResponse>("facility", "GetFacilityInfo", new GetFacilityInfoRequest());
			Assert.Contains(facility.Name, screen.Describe());
			var login = app.Ask<LoginResponse>("customer", "Login", new LoginRequest { EmailAddress = email, Password = "secret1" });
			Assert.Equal(0, login.Error.Number);
		}
	}
}
