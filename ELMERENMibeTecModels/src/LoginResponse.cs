/*
 * Returns the customer's Guid and an authentication token after login.
 */
using System;

namespace ELMEREN.MibeTec.Models
{
    public class LoginResponse :  ResponseBase
    {
        public Guid CustomerGuid { get; set; }
        public String AuthentificationToken { get; set; }
    }
}
