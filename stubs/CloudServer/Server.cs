// Stand-in for the vendor's cloud account and product server (not the real service): a plain
// HTTP server on 127.0.0.1 that keeps users, SMS codes, access tokens, owned products and the
// product catalogue in memory and answers the Web API calls of 001_UtilityUICommon.
// SMS codes are not sent anywhere: read them with GET /stub/sms-code?phone=P or Server.GetSmsCode.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public class Server
    {
        class User
        {
            public int user_id;
            public string username, phone, prefix, password;
            public List<Owned> products = new List<Owned>();
        }

        class Owned
        {
            public string ppr_code, ppr_date;
            public Product product;
        }

        class Product
        {
            public string spu_code, sku_code, product_name;
            public decimal price;
        }

        class SmsCode
        {
            public string purpose, prefix, code;
        }

        public const int DefaultPort = 18080;
        /// <summary>The newest program version, line 1 of GET /app/version.txt.</summary>
        public string AppVersion { get; set; } = "0.2.6.37";
        public string BaseURL { get; }

        readonly HttpListener m_listener = new HttpListener();
        readonly Random m_random = new Random();
        readonly Dictionary<string, User> m_users = new Dictionary<string, User>();
        readonly Dictionary<string, SmsCode> m_smsCodes = new Dictionary<string, SmsCode>();
        readonly Dictionary<string, User> m_tokens = new Dictionary<string, User>();
        readonly Dictionary<string, User> m_userCodes = new Dictionary<string, User>();
        readonly List<Product> m_catalogue = new List<Product>
        {
            new Product { spu_code = "SPU1001", sku_code = "SKU1001", product_name = "灯效方案 · 极光", price = 29.00m },
            new Product { spu_code = "SPU1002", sku_code = "SKU1002", product_name = "灯效方案 · 星河", price = 29.00m },
            new Product { spu_code = "SPU1003", sku_code = "SKU1003", product_name = "宏命令套装 · 办公效率", price = 19.90m },
            new Product { spu_code = "SPU1004", sku_code = "SKU1004", product_name = "宏命令套装 · 竞技", price = 19.90m },
            new Product { spu_code = "SPU1005", sku_code = "SKU1005", product_name = "键位配置方案 · 专业版", price = 39.00m },
        };
        readonly string[][] m_countries =
        {
            new[] { "中国大陆", "86" }, new[] { "中国香港", "852" }, new[] { "中国澳门", "853" },
            new[] { "中国台湾", "886" }, new[] { "韩国", "82" }, new[] { "日本", "81" }, new[] { "美国", "1" },
        };
        Thread m_thread;
        int m_lastUserId;

        public Server(int port = DefaultPort)
        {
            BaseURL = "http://127.0.0.1:" + port;
            m_listener.Prefixes.Add(BaseURL + "/");
        }

        public static void Main(string[] args)
        {
            Server server = new Server(args.Length > 0 ? int.Parse(args[0]) : DefaultPort);
            server.Start();
            Console.WriteLine("Cloud account stand-in on " + server.BaseURL + " (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            m_listener.Start();
            m_thread = new Thread(Serve) { IsBackground = true };
            m_thread.Start();
        }

        public void Stop()
        {
            m_listener.Close();
            m_thread?.Join(2000);
        }

        /// <summary>The last SMS code issued to the phone, or null.</summary>
        public string GetSmsCode(string phone)
        {
            lock (m_users) { return m_smsCodes.TryGetValue(phone ?? "", out SmsCode sms) ? sms.code : null; }
        }

        void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception ex)
                {
                    try { Reply(context, 500, "text/plain", ex.Message); }
                    catch (Exception) { } // the listener has already answered and closed it (e.g. 411)
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            if (context.Request.HttpMethod == "GET")
            {
                if (path == "/stub/sms-code")
                {
                    string code = GetSmsCode(context.Request.QueryString["phone"]);
                    Reply(context, code == null ? 404 : 200, "text/plain", code ?? "");
                }
                else if (path == "/app/version.txt")
                {
                    Reply(context, 200, "text/plain", AppVersion + "\r\n" + BaseURL + "/app/UtilityUI_Setup.exe\r\n");
                }
                else if (path == "/store" || path == "/store/product")
                {
                    // The web store's pages, opened in the browser with a one-time user code. No billing
                    // stands behind them: nothing is ever paid for here.
                    User buyer;
                    lock (m_users) { m_userCodes.TryGetValue(context.Request.QueryString["user_code"] ?? "", out buyer); }
                    Reply(context, 200, "text/html", "<html><body><h1>Store (stand-in)</h1><p>User: " + WebUtility.HtmlEncode(buyer?.username ?? "not logged in")
                        + "</p><p>" + WebUtility.HtmlEncode(context.Request.QueryString["spu"] ?? "") + " " + WebUtility.HtmlEncode(context.Request.QueryString["sku"] ?? "")
                        + "</p><p>Not paid: there is no payment here.</p></body></html>");
                }
                else { Reply(context, 404, "text/plain", "not found"); }
                return;
            }

            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) { body = reader.ReadToEnd(); }
            JObject request = body.Trim() == "" ? new JObject() : JObject.Parse(body);
            object data;
            string error;
            lock (m_users) { error = Handle(path, request, out data); }
            if (error == "not found")
            {
                Reply(context, 404, "application/json", JsonConvert.SerializeObject(new { status = "error", message = error, data = new { } }));
                return;
            }
            Reply(context, 200, "application/json", JsonConvert.SerializeObject(new
            {
                status = error == null ? "success" : "error",
                message = error ?? "ok",
                data = data ?? new { }
            }));
        }

        /// <summary>Carries out one call; gives null on success, else the error message.</summary>
        string Handle(string path, JObject request, out object data)
        {
            data = null;
            string phone = (string)request["phone"] ?? "", prefix = (string)request["prefix"] ?? "";
            m_users.TryGetValue(prefix + " " + phone, out User user);
            string token = (string)request["access_token"];
            User me = null;
            if (!string.IsNullOrEmpty(token) && !m_tokens.TryGetValue(token, out me)) { return "登录已失效，请重新登录"; }

            switch (path)
            {
                case "/user/exists-phone":
                    data = new { user_exists = user == null ? 0 : 1 };
                    return null;

                case "/sms/get-register-sms-code":
                case "/sms/get-login-sms-code":
                case "/sms/get-reset-sms-code":
                    if (phone == "") { return "请输入正确的手机号码"; }
                    string purpose = path.Substring("/sms/get-".Length);
                    if (purpose.StartsWith("register") && user != null) { return "该手机号已经注册"; }
                    if (!purpose.StartsWith("register") && user == null) { return "该手机号未注册"; }
                    m_smsCodes[phone] = new SmsCode { purpose = purpose, prefix = prefix, code = m_random.Next(1000000).ToString("D6") };
                    return null;

                case "/user/create":
                    string password = (string)request["password"] ?? "", username = (string)request["username"] ?? "";
                    if (user != null) { return "该手机号已经注册"; }
                    if (username.Trim() == "") { return "请输入用户名"; }
                    if (password.Length < 6 || password.Length > 20) { return "密码须为6-20位"; }
                    if (!UseSmsCode(request, "register-sms-code")) { return "验证码错误"; }
                    user = new User { user_id = ++m_lastUserId, username = username, phone = phone, prefix = prefix, password = password };
                    // A new account starts with two products of the catalogue.
                    user.products.Add(NewOwned(m_catalogue[0]));
                    user.products.Add(NewOwned(m_catalogue[2]));
                    m_users[prefix + " " + phone] = user;
                    data = new { username, phone };
                    return null;

                case "/user/login-password":
                    if (user == null || user.password != (string)request["password"]) { return "手机号或密码错误"; }
                    data = new { access_token = NewToken(user) };
                    return null;

                case "/user/login-sms":
                    if (user == null || !UseSmsCode(request, "login-sms-code")) { return "验证码错误"; }
                    data = new { access_token = NewToken(user) };
                    return null;

                case "/user/change-password":
                    string newPassword = (string)request["password"] ?? "";
                    if (user == null || !UseSmsCode(request, "reset-sms-code")) { return "验证码错误"; }
                    if (newPassword.Length < 6 || newPassword.Length > 20) { return "密码须为6-20位"; }
                    user.password = newPassword;
                    data = new { access_token = NewToken(user) };
                    return null;

                case "/user/info":
                    if (me == null) { return "请先登录"; }
                    data = new
                    {
                        me.user_id, me.username, me.phone, me.prefix, avatar = "", realname_status = 0,
                        total_assets = me.products.Sum(p => p.product.price)
                    };
                    return null;

                case "/property/list":
                    if (me == null) { return "请先登录"; }
                    data = Page(request, me.products.Select(p => (object)new
                    {
                        p.ppr_code, p.product.product_name, main_image = ImageOf(p.product),
                        sell_price = Price(p.product), p.ppr_date
                    }).ToList());
                    return null;

                case "/property/transfer-ppr":
                    if (me == null) { return "请先登录"; }
                    Owned owned = me.products.FirstOrDefault(p => p.ppr_code == (string)request["ppr_code"]);
                    if (owned == null) { return "您不拥有该产品"; }
                    if (user == null) { return "受让人的手机号未注册"; }
                    if (user == me) { return "不能转让给自己"; }
                    me.products.Remove(owned);
                    user.products.Add(owned);
                    return null;

                case "/product/list":
                    data = Page(request, m_catalogue.Select(p => (object)new
                    {
                        p.spu_code, p.product_name, main_image = ImageOf(p),
                        product_property_details = new[] { new { p.sku_code, sell_price = Price(p) } }
                    }).ToList());
                    return null;

                case "/user/code":
                    string code = Guid.NewGuid().ToString("N").Substring(0, 12);
                    m_userCodes[code] = me;
                    data = new { code };
                    return null;

                case "/get-country-list":
                    data = new { list = m_countries.Select(c => new { name = c[0], prefix = c[1] }) };
                    return null;
            }
            return "not found";
        }

        /// <summary>Checks the phone's outstanding code for this purpose; a matching code is used up.</summary>
        bool UseSmsCode(JObject request, string purpose)
        {
            string phone = (string)request["phone"] ?? "";
            if (!m_smsCodes.TryGetValue(phone, out SmsCode sms) || sms.purpose != purpose
                || sms.prefix != ((string)request["prefix"] ?? "") || sms.code != (string)request["sms_code"]) { return false; }
            m_smsCodes.Remove(phone);
            return true;
        }

        string NewToken(User user)
        {
            string token = Guid.NewGuid().ToString("N");
            m_tokens[token] = user;
            return token;
        }

        Owned NewOwned(Product product)
        {
            return new Owned { product = product, ppr_code = "PPR" + m_random.Next(100000000).ToString("D8"), ppr_date = DateTime.Now.ToString("yyyy-MM-dd") };
        }

        string ImageOf(Product product) { return BaseURL + "/images/" + product.spu_code + ".png"; }

        static string Price(Product product) { return product.price.ToString("0.00", CultureInfo.InvariantCulture); }

        /// <summary>One page of items: {page,pages,total,list}, pages counted from 1.</summary>
        static object Page(JObject request, List<object> items)
        {
            int page = Math.Max(1, (int?)request["page"] ?? 1);
            int limit = (int?)request["limit"] ?? 0;
            if (limit <= 0) { limit = 10; }
            return new
            {
                page,
                pages = (items.Count + limit - 1) / limit,
                total = items.Count,
                list = items.Skip((page - 1) * limit).Take(limit)
            };
        }

        static void Reply(HttpListenerContext context, int status, string contentType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }
    }
}
