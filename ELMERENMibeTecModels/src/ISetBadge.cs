/*
 * Contract for setting a badge to a given integer count.
 */
namespace ELMEREN.MibeTec.Models
{
    public interface ISetBadge
    {
        void SetBadge(int number);
    }
}
