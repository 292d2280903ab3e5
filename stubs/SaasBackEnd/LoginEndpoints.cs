// Stand-in for the SaaS back end's sign-in service (/saas/...): account and password login, SMS
// login, the choice of one of several accounts (login confirm), token refresh, the account's
// permissions, logout, forgotten password and password change, answered from the stores and
// accounts the server holds. The SMS codes it "sends" are kept in BackEndData.SmsCodes. Login answers carry the keySign
// the program verifies: the MD5 of the answer's plain fields, encrypted with SignPublicKey.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class LoginEndpoints
    {
        public const int CodeLoginFailed = 10001;
        public const int CodeUnauthorized = 401;
        public const string WrongPassword = "账号或密码错误";
        public const string WrongCode = "验证码错误";
        public const string WrongOldPassword = "原密码错误";
        public const string UnknownPhone = "该手机号未注册";

        public static void Register(BackEndServer server)
        {
            var data = server.Data;
            server.Map("saas/login", r => Login(server, r));
            server.Map("saas/loginConfirm", r => LoginConfirm(server, r));
            server.Map("saas/refreshJwt", r =>
            {
                var account = data.AccountByToken(r.Header("Authorization"));
                return account == null ? BackEndResponse.Fail(CodeUnauthorized, "登录已失效") : BackEndResponse.Ok(IssueToken(data, account));
            });
            server.Map("saas/findAuthList", r =>
            {
                var account = data.AccountByToken(r.Header("Authorization"));
                if (account == null)
                {
                    return BackEndResponse.Fail(CodeUnauthorized, "登录已失效");
                }

                return BackEndResponse.Ok(new JsonObject
                {
                    ["resource_list"] = new JsonArray(account.Resources.Select(s => (JsonNode)s).ToArray()),
                    ["function_list"] = new JsonObject()
                });
            });
            server.Map("saas/sendSmsCode", r => SendCode(data, (string)r.Json["phone"]) == null
                ? BackEndResponse.Fail(CodeLoginFailed, UnknownPhone)
                : BackEndResponse.Ok());
            server.Map("saas/getResetpwdAuthCode", r =>
            {
                var phone = (string)r.Json["smsCodeInfo"];
                if (SendCode(data, phone) == null)
                {
                    return BackEndResponse.Fail(CodeLoginFailed, UnknownPhone);
                }

                var token = Guid.NewGuid().ToString("N");
                data.ResetTokens[token] = phone;
                return BackEndResponse.Ok(new JsonObject { ["smsCodeInfo"] = phone, ["token"] = token });
            });
            server.Map("saas/resetpwd", r => ResetPassword(data, r.Json));
            server.Map("saas/updatepwd", r => UpdatePassword(data, r));
            server.Map("saas/logout", r =>
            {
                var token = r.Header("Authorization");
                if (token == null || !data.Tokens.Remove(token))
                {
                    return BackEndResponse.Fail(CodeUnauthorized, "登录已失效");
                }

                return BackEndResponse.Ok();
            });
        }

        /// <summary>
        /// loginType 1: userName and password (the MD5 of the password, encrypted with
        /// PasswordPublicKey); loginType 2: the phone (userName) and the SMS code last sent to it
        /// (password), used once. Every enabled account of that user name or phone may be chosen
        /// (userList).
        /// </summary>
        private static BackEndResponse Login(BackEndServer server, BackEndRequest request)
        {
            var data = server.Data;
            var body = request.Json;
            var userName = (string)body["userName"];
            List<BackEndData.Account> accounts;
            switch ((string)body["loginType"])
            {
                case "1":
                    var passwordMd5 = DecryptOrNull((string)body["password"], data.PasswordPrivateKey);
                    accounts = data.Accounts.Where(a => a.UserName == userName && string.Equals(a.PasswordMd5, passwordMd5, StringComparison.OrdinalIgnoreCase)).ToList();
                    if (accounts.Count == 0)
                    {
                        return BackEndResponse.Fail(CodeLoginFailed, WrongPassword);
                    }

                    break;
                case "2":
                    if (!UseCode(data, userName, (string)body["password"]))
                    {
                        return BackEndResponse.Fail(CodeLoginFailed, WrongCode);
                    }

                    accounts = data.Accounts.Where(a => a.Phone == userName).ToList();
                    break;
                default:
                    return BackEndResponse.Fail(CodeLoginFailed, "不支持的登录方式");
            }

            accounts = accounts.Where(a => a.Enabled).ToList();
            if (accounts.Count == 0)
            {
                return BackEndResponse.Fail(CodeLoginFailed, "账号已停用");
            }

            var account = accounts[0];
            var result = Session(data, account);
            result["userList"] = new JsonArray(accounts.Select(a => (JsonNode)new JsonObject
            {
                ["accountName"] = a.AccountName,
                ["userId"] = a.UserId,
                ["merchantNo"] = data.StoreOf(a)?.MerchantNo,
                ["roleName"] = a.RoleName
            }).ToArray());
            result["systemData"] = new JsonObject
            {
                ["apiUrl"] = server.BaseAddress.TrimEnd('/'),
                ["homeUrl"] = server.BaseAddress,
                ["loginUrl"] = server.BaseAddress,
                ["ossUrl"] = server.BaseAddress,
                ["mqttClientId"] = data.StoreOf(account)?.MqttClientId,
                ["mqttUser"] = data.StoreOf(account)?.MqttUser,
                ["mqttPassword"] = data.StoreOf(account)?.MqttPassword
            };
            Sign(result, data);
            return BackEndResponse.Ok(result);
        }

        /// <summary>
        /// The account chosen from the login's userList (of the same user name, or phone), by the
        /// token that login handed out.
        /// </summary>
        private static BackEndResponse LoginConfirm(BackEndServer server, BackEndRequest request)
        {
            var data = server.Data;
            var loggedIn = data.AccountByToken(request.Header("Authorization"));
            if (loggedIn == null)
            {
                return BackEndResponse.Fail(CodeUnauthorized, "登录已失效");
            }

            var userId = (string)request.Json["userId"];
            var account = data.Accounts.FirstOrDefault(a => a.UserId == userId && a.Enabled
                && (a.UserName == loggedIn.UserName || (a.Phone != null && a.Phone == loggedIn.Phone)));
            if (account == null)
            {
                return BackEndResponse.Fail(CodeLoginFailed, "账号不存在");
            }

            var result = Session(data, account);
            Sign(result, data);
            return BackEndResponse.Ok(result);
        }

        /// <summary>
        /// The fields of a logged-in session. The terminal is never activated here: activation is
        /// refused by this server (activationStatus 0), and the merchant has no access (0).
        /// </summary>
        private static JsonObject Session(BackEndData data, BackEndData.Account account)
        {
            var store = data.StoreOf(account) ?? new BackEndData.Store();
            return new JsonObject
            {
                ["agentId"] = store.AgentId,
                ["brandId"] = store.BrandId,
                ["merchantNo"] = store.MerchantNo,
                ["merchantName"] = store.MerchantName,
                ["storeId"] = store.StoreId.ToString(),
                ["storeCode"] = store.StoreCode,
                ["storeName"] = store.StoreName,
                ["terminalNo"] = store.TerminalNo,
                ["userId"] = account.UserId,
                ["accountName"] = account.AccountName,
                ["roleName"] = account.RoleName,
                ["userType"] = account.UserType,
                ["roleType"] = account.RoleType,
                ["loginToken"] = IssueToken(data, account),
                ["activationStatus"] = 0,
                ["accessStatus"] = 0,
                ["user_info"] = new JsonObject
                {
                    ["storeCode"] = store.StoreCode,
                    ["storeId"] = store.StoreId,
                    ["storeName"] = store.StoreName,
                    ["storeType"] = store.StoreType,
                    ["tenantCode"] = store.TenantCode,
                    ["tenantId"] = store.TenantId,
                    ["tenantName"] = store.TenantName,
                    ["posNo"] = store.PosNo
                }
            };
        }

        private static string IssueToken(BackEndData data, BackEndData.Account account)
        {
            var token = Guid.NewGuid().ToString("N");
            data.Tokens[token] = account;
            return token;
        }

        /// <summary>
        /// keySign: the plain top-level fields that are not blank (not keySign, user_info,
        /// userList, systemData), with posNo and posToken of user_info, as "k=v&amp;..." sorted by
        /// key, MD5 (lower-case hex), encrypted with SignPublicKey, Base64.
        /// </summary>
        private static void Sign(JsonObject result, BackEndData data)
        {
            var fields = new Dictionary<string, string>();
            foreach (var field in result)
            {
                if (field.Value is JsonValue value && !new[] { "keySign", "user_info", "userList", "systemData" }.Contains(field.Key))
                {
                    var text = value.ToString();
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        fields[field.Key] = text;
                    }
                }
            }

            var userInfo = result["user_info"] as JsonObject;
            foreach (var key in new[] { "posNo", "posToken" })
            {
                var text = userInfo?[key]?.ToString();
                if (!string.IsNullOrEmpty(text))
                {
                    fields[key] = text;
                }
            }

            var signText = string.Join("&", fields.OrderBy(f => f.Key, StringComparer.CurrentCulture).Select(f => f.Key + "=" + f.Value));
            using (var rsa = RSA.Create())
            {
                rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(data.SignPublicKey), out _);
                result["keySign"] = Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(Md5(signText)), RSAEncryptionPadding.Pkcs1));
            }
        }

        /// <summary>
        /// Sends a new code to the phone of an account (kept in SmsCodes); null when no account
        /// has the phone.
        /// </summary>
        private static string SendCode(BackEndData data, string phone)
        {
            if (string.IsNullOrEmpty(phone) || !data.Accounts.Any(a => a.Phone == phone))
            {
                return null;
            }

            var code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            data.SmsCodes[phone] = code;
            data.SmsSent?.Invoke(phone, code);
            return code;
        }

        /// <summary>
        /// True when the code is the one last sent to the phone; the code is then used up.
        /// </summary>
        private static bool UseCode(BackEndData data, string phone, string code)
        {
            if (phone == null || string.IsNullOrEmpty(code) || !data.SmsCodes.TryGetValue(phone, out var sent) || sent != code)
            {
                return false;
            }

            data.SmsCodes.Remove(phone);
            return true;
        }

        /// <summary>
        /// Forgotten password: the token of the code request, the code sent with it and the new
        /// password (its MD5, encrypted) for every account of the phone.
        /// </summary>
        private static BackEndResponse ResetPassword(BackEndData data, JsonObject body)
        {
            var token = (string)body["token"];
            if (token == null || !data.ResetTokens.TryGetValue(token, out var phone) || !UseCode(data, phone, (string)body["authCode"]))
            {
                return BackEndResponse.Fail(CodeLoginFailed, WrongCode);
            }

            var passwordMd5 = DecryptOrNull((string)body["password"], data.PasswordPrivateKey);
            if (passwordMd5 == null)
            {
                return BackEndResponse.Fail(CodeLoginFailed, "密码格式错误");
            }

            data.ResetTokens.Remove(token);
            data.Accounts.Where(a => a.Phone == phone).ToList().ForEach(a => a.PasswordMd5 = passwordMd5);
            return BackEndResponse.Ok();
        }

        /// <summary>
        /// Password change of the logged-in account: the old password must be its own.
        /// </summary>
        private static BackEndResponse UpdatePassword(BackEndData data, BackEndRequest request)
        {
            var account = data.AccountByToken(request.Header("Authorization"));
            if (account == null)
            {
                return BackEndResponse.Fail(CodeUnauthorized, "登录已失效");
            }

            var body = request.Json;
            var oldMd5 = DecryptOrNull((string)body["oldPassword"], data.PasswordPrivateKey);
            if (!string.Equals(oldMd5, account.PasswordMd5, StringComparison.OrdinalIgnoreCase))
            {
                return BackEndResponse.Fail(CodeLoginFailed, WrongOldPassword);
            }

            var newMd5 = DecryptOrNull((string)body["newPassword"], data.PasswordPrivateKey);
            if (newMd5 == null)
            {
                return BackEndResponse.Fail(CodeLoginFailed, "密码格式错误");
            }

            account.PasswordMd5 = newMd5;
            return BackEndResponse.Ok();
        }

        /// <summary>
        /// The text encrypted with the key, or null when it is no such text.
        /// </summary>
        private static string DecryptOrNull(string cipherBase64, string privateKey)
        {
            try
            {
                return Decrypt(cipherBase64, privateKey);
            }
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException || ex is ArgumentNullException)
            {
                return null;
            }
        }

        private static string Decrypt(string cipherBase64, string privateKey)
        {
            using (var rsa = RSA.Create())
            {
                rsa.ImportPkcs8PrivateKey(Convert.FromBase64String(privateKey), out _);
                return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(cipherBase64), RSAEncryptionPadding.Pkcs1));
            }
        }

        internal static string Md5(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text ?? ""))).ToLowerInvariant();
        }
    }
}
