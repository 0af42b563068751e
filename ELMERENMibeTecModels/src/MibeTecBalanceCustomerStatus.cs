/*
 * Status values start at 1, so a default 0 names no member.
 */
namespace ELMEREN.MibeTec.Models
{
    public enum MibeTecBalanceCustomerStatus
    {
       
        Active = 1,
        PendingClosed = 2 ,
        Suspended = 3,
        Closed = 4
    }
}
