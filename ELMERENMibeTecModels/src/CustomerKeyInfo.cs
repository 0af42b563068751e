/*
 * Customer id, email and authentication token, defaulting to Guid.Empty and empty strings.
 */
using System;

namespace ELMEREN.MibeTec.Models
{
    public class CustomerKeyInfo
    {
        public Guid CustomerId { get; set; } = Guid.Empty;
        public String EmailAddress { get; set; } = "";
        public String AuthenticationToken { get; set; } = "";
    }
 }
