/*
 * Holds a postal address whose properties never read as null: strings start empty, CountryCode
 * starts as "US", and each setter turns null back into those defaults.
 */
namespace ELMEREN.MibeTec.Models
{
    public class Address
    {
		private string _address1 = "";
		private string _address2 = "";
		private string _city = "";
		private string _stateProv = "";
		private string _postalCode = "";
		/// <summary>
		/// Setting CountryCode to null reads back "US", not an empty string like the other fields.
		/// </summary>
		private string _countryCode = "US";

		public string Address1 { get { return _address1; } set { _address1 = value ?? ""; } }
		public string Address2 { get { return _address2; } set { _address2 = value ?? ""; } }
		public string City { get { return _city; } set { _city = value ?? ""; } }
		public string StateProv { get { return _stateProv; } set { _stateProv = value ?? ""; } }
		public string PostalCode { get { return _postalCode; } set { _postalCode = value ?? ""; } }
		public string CountryCode { get { return _countryCode; } set { _countryCode = value ?? "US"; } }
    }
}
