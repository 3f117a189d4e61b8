// Stand-in for the label-service backend: the Codes calls.
namespace LabelService
{
    public static class Codes
    {
        public static void Register(Dictionary<string, Handler> handlers)
        {
        }
    }
}
