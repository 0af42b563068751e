/*
 * Button kinds numbered from 1, so default zero names no member.
 */
namespace ELMEREN.MibeTec.Models
{
    public enum MibeTecButton
    {
        Pay = 1,
        Reload = 2,
        Tip =3,
        Gift = 4
    }
}
