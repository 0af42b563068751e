/*
 * Names the three home screen tabs with fixed indexes starting at zero.
 */
namespace MibeTec.Model
{
    public enum HomeTabs
    {
        Messages = 0
        , Purchases = 1
        , Bookings = 2
    }
}
