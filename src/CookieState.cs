/*
 * Cookie states as bit flags, so one cookie can carry several.
 */
using System;

namespace CookieChipper
{
    [Flags]
    enum CookieState
    {
        Locked = 1,
        Favorite = 2,
        Stale = 4,
        Moldy = 8,
        Raw = 16,
        Rogue = 32,
        Crispy = 64
    }
}
