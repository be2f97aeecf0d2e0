/*
 * Kinds of Check; each member name must equal one of Check's list property names, because the two
 * are matched as text.
 */
using Newtonsoft.Json;

namespace NextMGP800TL
{
    public enum CheckType
    {
        F,
        R,
        IO,
        VD,
        P,
        L,
        O
    }
}
