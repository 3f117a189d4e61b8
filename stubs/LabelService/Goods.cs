// Stand-in for the label-service backend: the Goods calls.
namespace LabelService
{
    public static class Goods
    {
        public static void Register(Dictionary<string, Handler> handlers)
        {
        }
    }
}
