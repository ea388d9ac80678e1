/*
 * Checks TimeSpanStruct's conversions and that supplement progress is elapsed time over the
 * stream's span, capped at 1.
 */
using System;
using UnityEngine;
using Xunit;

[Collection("InProcess")]
public class TimeSpanRulesTests
{
    [Fact]
    public void TimeSpanStruct_ConvertsToSpanAndTicks_ProgressIsElapsedShareOfSpan()
    {
        TimeSpanStruct s = new TimeSpanStruct(0, 0, 1, 30, 0);
        Assert.Equal(TimeSpan.FromSeconds(90), (TimeSpan)s);
        Assert.Equal(900000000L, (long)s);
        // 9999 ticks is under one millisecond, so the components come back as 1, 2, 3, 4, 5.
        TimeSpanStruct back = new TimeSpan(1, 2, 3, 4, 5) + TimeSpan.FromTicks(9999);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, new[] { back.days, back.hours, back.minutes, back.seconds, back.milliseconds });

        ProcessItemsController c = new GameObject("Progress").AddComponent<ProcessItemsController>();
        ProcessStream stream = new ProcessStream { supplementSpan = new TimeSpanStruct(0, 0, 0, 10, 0) };
        stream.lastSupplementTime = DateTime.Now - TimeSpan.FromSeconds(2.5);
        // 2.5 s of 10 s is 0.25, and the upper bound allows for time passing between DateTime.Now
        // calls.
        Assert.InRange(c.GetSupplementProgress(stream), 0.25f, 0.27f);
        stream.lastSupplementTime = DateTime.Now - TimeSpan.FromSeconds(11);
        Assert.Equal(1f, c.GetSupplementProgress(stream));
    }
}
