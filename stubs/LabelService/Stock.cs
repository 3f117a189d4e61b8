// Stand-in for the label-service backend: the Stock calls.
namespace LabelService
{
    public static class Stock
    {
        public static void Register(Dictionary<string, Handler> handlers)
        {
        }
    }
}
