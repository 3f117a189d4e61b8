/// <summary>
/// Wait that is ready whenever the supplied condition returns true, rechecked each poll.
/// </summary>
public class WaitUntil : iKeepWait
{
    public delegate bool Condition();

    private readonly Condition _condition;

    public WaitUntil(Condition condition)
    {
        _condition = condition;
    }

    public bool IsMoveNext()
    {
        return _condition();
    }
}
