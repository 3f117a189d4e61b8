// Stand-in for the label-service backend: answers the program's POST /{api} calls from in-memory
// state seeded from seed.json. Not the real service; see the README.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace LabelService
{
    public static class Server
    {
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Main(string[] args) => Build(args).Run();

        /// <summary>
        /// Builds the server over a fresh store seeded from seed.json beside the assembly.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            WebApplication app = builder.Build();
            Store store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            var handlers = new Dictionary<string, Handler>();
            Session.Register(handlers);
            Codes.Register(handlers);
            Goods.Register(handlers);
            Stock.Register(handlers);
            Products.Register(handlers);
            Labels.Register(handlers);

            app.MapPost("/{api}", async (string api, HttpContext context) =>
            {
                var form = new Dictionary<string, string>();
                if (context.Request.HasFormContentType)
                {
                    foreach (var pair in await context.Request.ReadFormAsync())
                    {
                        form[pair.Key] = pair.Value.ToString();
                    }
                }
                object answer;
                lock (store)
                {
                    if (!handlers.TryGetValue(api, out Handler handler))
                    {
                        answer = null;
                    }
                    else
                    {
                        var request = new Req(store, form);
                        answer = handler.Auth && request.Session == null
                            ? new Row { ["result"] = "FAIL" }
                            : handler.Run(request);
                    }
                }
                return Results.Text(JsonSerializer.Serialize(answer, json), "application/json; charset=utf-8");
            });
            return app;
        }
    }

    /// <summary>One flat record: every value is a string, as the program reads them.</summary>
    public class Row : Dictionary<string, string>
    {
        public Row() { }
        public Row(IDictionary<string, string> source) : base(source) { }

        /// <summary>A missing column reads as "".</summary>
        public string Get(string key) => TryGetValue(key, out string value) && value != null ? value : "";
    }

    /// <summary>
    /// An API entry: Auth entries answer {"result":"FAIL"} when the token has no live session.
    /// Run returns what is sent back (null is sent as the literal null).
    /// </summary>
    public record Handler(bool Auth, Func<Req, object> Run);

    /// <summary>The form fields of one call, with the store and the caller's live session.</summary>
    public class Req
    {
        public Store Store { get; }
        public Row Form { get; }
        public Row Session { get; }

        public Req(Store store, Dictionary<string, string> form)
        {
            Store = store;
            Form = new Row(form);
            string token = Form.Get("token");
            Session = token == "" ? null : store.Table("sessions").FirstOrDefault(s => s.Get("token") == token);
        }

        /// <summary>A missing field reads as "".</summary>
        public string this[string key] => Form.Get(key);

        /// <summary>The SellerCD the session was opened for.</summary>
        public string SellerCD => Session?.Get("SellerCD") ?? "";

        /// <summary>
        /// The values of fields named like name[0], name[1] ... (or name[0][field] when field is
        /// given), in index order.
        /// </summary>
        public List<string> List(string name, string field = null)
        {
            string suffix = field == null ? "]" : "][" + field + "]";
            return Form.Keys
                .Where(k => k.StartsWith(name + "[") && k.EndsWith(suffix) && int.TryParse(k.Substring(name.Length + 1, k.Length - name.Length - 1 - suffix.Length), out _))
                .OrderBy(k => int.Parse(k.Substring(name.Length + 1, k.Length - name.Length - 1 - suffix.Length)))
                .Select(k => Form[k])
                .ToList();
        }
    }

    /// <summary>
    /// The server's whole state: named tables of rows, seeded from one JSON file of the form
    /// { "table": [ { "column": "value", ... }, ... ], ... }.
    /// </summary>
    public class Store
    {
        readonly Dictionary<string, List<Row>> tables = new Dictionary<string, List<Row>>();
        readonly Dictionary<string, int> lastIdx = new Dictionary<string, int>();

        public static Store Load(string path)
        {
            var store = new Store();
            var seed = JsonSerializer.Deserialize<Dictionary<string, List<Dictionary<string, string>>>>(File.ReadAllText(path));
            foreach (var table in seed)
            {
                store.Table(table.Key).AddRange(table.Value.Select(r => new Row(r)));
            }
            return store;
        }

        /// <summary>The named table, made empty on first use.</summary>
        public List<Row> Table(string name)
        {
            if (!tables.TryGetValue(name, out List<Row> rows))
            {
                tables[name] = rows = new List<Row>();
            }
            return rows;
        }

        /// <summary>
        /// The next integer key of a table for the column idxColumn: one past the largest key seen
        /// in it so far.
        /// </summary>
        public string NextIdx(string table, string idxColumn)
        {
            int max = Table(table).Select(r => int.TryParse(r.Get(idxColumn), out int n) ? n : 0).DefaultIfEmpty(0).Max();
            lastIdx[table] = Math.Max(lastIdx.GetValueOrDefault(table), max) + 1;
            return lastIdx[table].ToString();
        }
    }
}
