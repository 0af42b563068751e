/*
 * Temperature unit choice; the default zero value selects Farenheit.
 */
namespace ELMEREN.MibeTec.Models
{
    public enum TempUnit
    {
        Farenheit = 0,
        Centigrade = 1
    }
}
