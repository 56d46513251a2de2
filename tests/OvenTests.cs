/*
 * Checks how an Oven flags cookies listed from a temporary cookie folder. Baking sets state flags
 * from each cookie's dates and from whether it has a text file. Add and Remove toggle Locked, and
 * locks saved by one Oven are seen by a new one.
 */
using System;
using Xunit;

namespace CookieChipper.Tests
{
    public class OvenTests
    {
        [Fact]
        public void LocksSurviveARestartAndOlderCookiesAreNoLongerRaw()
        {
            CookieFolder.Create(("example.com", DateTime.Now.AddDays(-3), DateTime.Now.AddDays(30), true));
            var oven = new Oven();
            Cookie cookie = CookieFolder.List(false)[0];
            oven.Add(cookie);
            // Add sets Locked at once, and a cookie updated three days ago still comes out Raw and
            // Crispy here.
            Assert.Equal(CookieState.Locked | CookieState.Raw | CookieState.Crispy, cookie.State);
            oven.Save();

            // A fresh Oven stands for a restart: it sees the saved lock, and the same
            // three-day-old cookie is expected to lose Raw.
            var restarted = new Oven();
            cookie = CookieFolder.List(true)[0];
            restarted.Bake(cookie);

            Assert.Equal(1, restarted.Locked);
            Assert.Equal(CookieState.Locked | CookieState.Crispy, cookie.State);
        }

        [Fact]
        public void BakeMarksStaleMoldyRogueAndLockedUntilRemoved()
        {
            DateTime now = DateTime.Now;
            CookieFolder.Create(("stale.com", now.AddDays(-10), now.AddDays(-2), true), ("moldy.com", now.AddDays(-400), now.AddDays(30), true),
                ("rogue.com", now.AddDays(-10), now.AddDays(30), false));
            var oven = new Oven();
            Cookie[] cookies = CookieFolder.List(false);
            Array.ForEach(cookies, oven.Bake);

            // Stale expired two days ago and moldy was updated 400 days ago, yet both stay Raw.
            // Rogue, the record without a text file, gets Crispy but not Raw.
            Assert.Equal(new[] { CookieState.Stale | CookieState.Raw | CookieState.Crispy, CookieState.Moldy | CookieState.Raw | CookieState.Crispy,
                CookieState.Rogue | CookieState.Crispy }, Array.ConvertAll(cookies, c => c.State));
            oven.Add(cookies[0]);
            Assert.True(cookies[0].State.HasFlag(CookieState.Locked));
            oven.Remove(cookies[0]);
            Assert.Equal(CookieState.Stale | CookieState.Raw | CookieState.Crispy, cookies[0].State);
        }
    }
}
