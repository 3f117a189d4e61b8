// Stand-in for the label-service backend: the Labels calls.
namespace LabelService
{
    public static class Labels
    {
        public static void Register(Dictionary<string, Handler> handlers)
        {
        }
    }
}
