/*
 * Wait that becomes ready once the given seconds pass after construction.
 */
using System;

public class WaitForSeconds : iKeepWait
{
    private readonly float _seconds;
    private readonly DateTime after;

    public WaitForSeconds(float seconds)
    {
        _seconds = seconds;
        // Deadline fixed here, not at first poll.
        after = DateTime.Now.AddSeconds(_seconds);
    }

    public bool IsMoveNext()
    {
        return after <= DateTime.Now;
    }
}
