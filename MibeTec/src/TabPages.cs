/*
 * Names the four top-level tab pages, numbered zero to three in order.
 */
namespace MibeTec
{
    public enum TabPages
    {
        Home,
        TeeTimes,
        MibeTec,
        Me
    }
}
