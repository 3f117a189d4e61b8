/// <summary>
/// Wait that stays pending while the supplied condition returns true, rechecked each poll.
/// </summary>
public class WaitWhile : iKeepWait
{
    public delegate bool Condition();

    private readonly Condition _condition;

    public WaitWhile(Condition condition)
    {
        _condition = condition;
    }

    public bool IsMoveNext()
    {
        return !_condition();
    }
}
