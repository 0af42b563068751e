/*
 * Adds no fields; only the inherited Error reports the outcome.
 */
namespace ELMEREN.MibeTec.Models
{
    public class ReleaseHoldResponse : ResponseBase
    {
    }
}
