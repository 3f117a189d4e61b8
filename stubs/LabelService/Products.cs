// Stand-in for the label-service backend: the Products calls.
namespace LabelService
{
    public static class Products
    {
        public static void Register(Dictionary<string, Handler> handlers)
        {
        }
    }
}
