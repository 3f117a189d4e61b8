// Stand-in for the label-service backend: the Session calls.
namespace LabelService
{
    public static class Session
    {
        public static void Register(Dictionary<string, Handler> handlers)
        {
        }
    }
}
