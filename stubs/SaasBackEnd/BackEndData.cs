// Stand-in for the SaaS back end: the data it holds. Tests put in the merchant's stores, the
// accounts that may log in, members and the rows the incremental downloads hand out, and read back
// what the program sent (registered members, recharges, point changes ...).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public sealed class BackEndData
    {
        /// <summary>
        /// Data with new random keys (each instance its own).
        /// </summary>
        public BackEndData()
            : this(NewPrivateKey(), NewPrivateKey())
        {
        }

        /// <summary>
        /// Data with the keys given (Base64 PKCS#8 private keys; the public halves are derived).
        /// </summary>
        public BackEndData(string passwordPrivateKey, string signPrivateKey)
        {
            PasswordPrivateKey = passwordPrivateKey;
            PasswordPublicKey = PublicKeyOf(passwordPrivateKey);
            SignPrivateKey = signPrivateKey;
            SignPublicKey = PublicKeyOf(signPrivateKey);
        }

        /// <summary>
        /// The key the program encrypts login passwords with (Base64 SubjectPublicKeyInfo); the
        /// server decrypts with PasswordPrivateKey.
        /// </summary>
        public string PasswordPublicKey { get; }

        public string PasswordPrivateKey { get; }

        /// <summary>
        /// The server encrypts the MD5 of a login answer with this key (its keySign).
        /// </summary>
        public string SignPublicKey { get; }

        /// <summary>
        /// The key the program verifies login answers with (its setting LoginSignPrivateKey,
        /// Base64 PKCS#8).
        /// </summary>
        public string SignPrivateKey { get; }

        /// <summary>
        /// The merchant's stores (each with its cash register).
        /// </summary>
        public List<Store> Stores { get; } = new List<Store>();

        public List<Account> Accounts { get; } = new List<Account>();

        /// <summary>
        /// Login tokens handed out, and whose they are.
        /// </summary>
        public Dictionary<string, Account> Tokens { get; } = new Dictionary<string, Account>();

        /// <summary>
        /// The AI assistant's chat sessions opened (chat/getQrcodeUrl), and whose they are.
        /// </summary>
        public Dictionary<string, Account> ChatSessions { get; } = new Dictionary<string, Account>();

        /// <summary>
        /// The last SMS code sent to each phone (login by SMS, forgotten password); a code is
        /// used once.
        /// </summary>
        public Dictionary<string, string> SmsCodes { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Called with the phone and the code of each SMS sent (the server run by itself prints
        /// them).
        /// </summary>
        public Action<string, string> SmsSent { get; set; }

        /// <summary>
        /// The tokens of forgotten-password requests, and the phone each was asked for.
        /// </summary>
        public Dictionary<string, string> ResetTokens { get; } = new Dictionary<string, string>();

        /// <summary>
        /// The rows each incremental download path hands out (path without leading slash, e.g.
        /// "user/incremental/download/list"). Each row has "id" and "modifyDate"
        /// ("yyyy-MM-dd HH:mm:ss"); a download gets the rows modified after the date it asks for.
        /// </summary>
        public Dictionary<string, List<JsonObject>> Downloads { get; } = new Dictionary<string, List<JsonObject>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The members, with the fields the program reads (id, memberNo, mobile, cardNo, name,
        /// mstatus, balance, point ...).
        /// </summary>
        public List<JsonObject> Members { get; } = new List<JsonObject>();

        /// <summary>
        /// Recharges, point changes, card payments and other member operations the program sent,
        /// as received.
        /// </summary>
        public List<JsonObject> MemberOperations { get; } = new List<JsonObject>();

        /// <summary>
        /// What the member benefit services hold: once cards, coupon packages, PLUS schemes.
        /// </summary>
        public MemberBenefitData Benefits { get; } = new MemberBenefitData();

        /// <summary>
        /// What the goods (product) service holds: products, price history, stock, suppliers,
        /// categories.
        /// </summary>
        public GoodsData Goods { get; } = new GoodsData();

        /// <summary>
        /// What the shift and statistics services hold: shift tickets, the stores' sale lines.
        /// </summary>
        public ReportData Report { get; } = new ReportData();

        /// <summary>
        /// What the pay gateway and the order service hold: trades, uploaded orders.
        /// </summary>
        public SaleData Sale { get; } = new SaleData();

        /// <summary>
        /// The stores' devices (storeId, terminalModel, terminalNo, terminalMac), as the device
        /// list hands them out.
        /// </summary>
        public List<JsonObject> Devices { get; } = new List<JsonObject>();

        public Account AccountByToken(string token)
        {
            return token != null && Tokens.TryGetValue(token, out var account) ? account : null;
        }

        private static string NewPrivateKey()
        {
            using (var rsa = RSA.Create(2048))
            {
                return Convert.ToBase64String(rsa.ExportPkcs8PrivateKey());
            }
        }

        private static string PublicKeyOf(string privateKey)
        {
            using (var rsa = RSA.Create())
            {
                rsa.ImportPkcs8PrivateKey(Convert.FromBase64String(privateKey), out _);
                return Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo());
            }
        }

        public Store StoreOf(Account account)
        {
            return Stores.FirstOrDefault(s => s.StoreId == account.StoreId);
        }

        /// <summary>
        /// Adds (or replaces by id) a row of an incremental download.
        /// </summary>
        public void PutDownloadRow(string path, JsonObject row)
        {
            var key = path.Trim('/');
            if (!Downloads.TryGetValue(key, out var rows))
            {
                rows = new List<JsonObject>();
                Downloads[key] = rows;
            }

            rows.RemoveAll(r => r["id"]?.ToJsonString() == row["id"]?.ToJsonString());
            rows.Add(row);
        }

        /// <summary>
        /// A merchant's store and the cash register (terminal) in it.
        /// </summary>
        public sealed class Store
        {
            public string AgentId { get; set; } = "1";
            public string BrandId { get; set; }
            public string MerchantNo { get; set; }
            public string MerchantName { get; set; }
            public long TenantId { get; set; }
            public string TenantCode { get; set; }
            public string TenantName { get; set; }
            public long StoreId { get; set; }
            public string StoreCode { get; set; }
            public string StoreName { get; set; }
            public string StoreType { get; set; } = "100";
            public string TerminalNo { get; set; }
            public string PosNo { get; set; }

            /// <summary>
            /// The terminal's account on the MQTT broker, handed out with the login (systemData).
            /// </summary>
            public string MqttClientId { get; set; }
            public string MqttUser { get; set; }
            public string MqttPassword { get; set; }
        }

        /// <summary>
        /// An account that logs in with its user name (or phone) and password.
        /// </summary>
        public sealed class Account
        {
            public string UserId { get; set; }
            public string UserName { get; set; }
            public string Phone { get; set; }

            private string _password;

            /// <summary>
            /// The password in clear; the program sends its MD5 (lower-case hex), encrypted.
            /// </summary>
            public string Password
            {
                get { return _password; }
                set
                {
                    _password = value;
                    PasswordMd5 = LoginEndpoints.Md5(value);
                }
            }

            /// <summary>
            /// The MD5 of the password, which login checks; a password changed or reset through
            /// the program is kept here only.
            /// </summary>
            public string PasswordMd5 { get; set; }

            public string AccountName { get; set; }
            public long StoreId { get; set; }
            public string RoleType { get; set; } = "5";
            public string UserType { get; set; } = "0";
            public string RoleName { get; set; } = "店长";

            /// <summary>
            /// What the account may do (the resource list the program shows menus by).
            /// </summary>
            public List<string> Resources { get; set; } = new List<string>();

            /// <summary>
            /// False: the account is disabled and may not log in.
            /// </summary>
            public bool Enabled { get; set; } = true;
        }
    }
}
