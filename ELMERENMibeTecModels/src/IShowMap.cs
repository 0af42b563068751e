/*
 * Shows a map at decimal coordinates, with an accompanying search string.
 */
namespace ELMEREN.MibeTec.Models
{
    public interface IShowMap 
    {
        void ShowMap(decimal Latitude, decimal Longitude, string Search);
    }
}
