/*
 * Declares a one-method contract: implementers return a bool from IsMoveNext.
 */
using System.Windows.Threading;

public interface iKeepWait
{
	bool IsMoveNext();
}
