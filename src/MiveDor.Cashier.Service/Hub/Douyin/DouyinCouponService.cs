/*
 * Turns a scanned or typed Douyin coupon into verifiable coupon entries and then verifies them.
 * PrepareCoupons accepts either a link, which it resolves through its redirect to read the
 * object_id query value as encrypted data, or a plain alphanumeric code, and asks DouyinCouponApi
 * to prepare it. Each returned certificate becomes a SimpleVerifyCouponInfo whose Tag is a
 * DouYinData holding the shared verify token and that one certificate. VerifyCoupon and
 * VerifyAndExchange take such a DouYinData back, so callers prepare first and verify with the Tag
 * they received.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Service.Hub.Douyin.Model;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure.Helper;
using System;
using MiveDor.Cashier.Model.Member.Coupon;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Validation;

namespace MiveDor.Cashier.Service.Hub.Douyin
{
    /// <summary>
    /// DouyinCouponService
    /// </summary>
    public class DouyinCouponService
    {

        private readonly DouyinCouponApi _douyinCouponApi = new DouyinCouponApi();

        /// <summary>
        /// 准备核销券信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        /// <exception cref="ServiceException"></exception>
        public List<SimpleVerifyCouponInfo> PrepareCoupons(string code)
        {
            string encryptedData = null;
            string qrCode = null;
            Assert.NotNullAndEmpty(code, "券码不能为空，请输入或扫券码");
            if (code.StartsWith("https://") || code.StartsWith("http://"))
            {
                // The link is followed to the address it redirects to, and object_id is read from
                // that address's query.
                var url = HttpRequestUtil.GetRedirectUrl(code);
                if (url.IsNullOrEmpty())
                {
                    throw new ServiceException("券码解析失败，请重试");
                }
                try
                {
                    // A malformed redirect target makes new Uri throw; that is logged and reported
                    // as a parse failure. Pairs are split on '=' and only a pair with exactly two
                    // parts counts, so a value that itself contains '=' is skipped.
                    var uri = new Uri(url);
                    var query = uri.Query.TrimStart('?');
                    foreach (var item in query.SplitRegex("&"))
                    {
                        var array = item.Split('=');
                        if (array is { Length: 2 } && array[0] == "object_id")
                        {
                            encryptedData = array[1];
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex);
                    throw new ServiceException("券码解析失败，请确认券码是否正确");
                }

            }
            else
            {
                if (code.IsNullOrEmpty())
                {
                    throw new ServiceException("请输入或扫券码");
                }
                // Plain codes must be letters and digits only and at most 30 characters; for
                // example a 31-character code or one containing a dash is rejected before any
                // request.
                if (!StringUtils.IsAlphaNumber(code) || code.Length > 30)
                {
                    throw new ServiceException("券码输入错误，只能输入字母和数字，且不超过30个字符");
                }
            }

            var prepareParam = new DouYinVerifyPrepareParam();
            // When the link held no object_id, encryptedData stays null and the whole link is sent
            // as the plain code instead.
            if (encryptedData.IsNotNullAndEmpty())
            {
                prepareParam.encrypted_data = encryptedData;
            }
            else
            {
                prepareParam.code = code;
                // Only this branch sets qrCode, so entries prepared from a link's object_id carry
                // a null CouponCode.
                qrCode = code;
            }

            var res = _douyinCouponApi.VerifyPrepare(prepareParam);

            // An empty certificate list is reported as a coupon that does not exist or is already
            // used.
            if (res == null || res.data == null || res.data.certificates.IsNullOrEmpty())
            {
                throw new ServiceException("券不存在或已使用");
            }

            var list = new List<SimpleVerifyCouponInfo>();

            foreach (var item in res.data.certificates)
            {
                // Every certificate gets its own DouYinData that repeats the shared verify token
                // but lists only that certificate, so each entry can be verified on its own;
                // expire_time is read as a Unix timestamp.
                var info = new SimpleVerifyCouponInfo()
                {
                    CouponCode = qrCode,
                    ValidDates = DateTimeUtil.FromUnixTimestamp(item.expire_time).ToDateString(),
                    UseNotes = "暂无",
                    Tag = new DouYinData()
                    {
                        verify_token = res.data.verify_token,
                        certificates = new List<DouYinCertificatesItem>() { item }
                    },
                };
                if (item.sku != null)
                {
                    info.Title = item.sku.title;
                    // groupon_type 1 maps to an exchange-gift coupon and 2 to a reduction coupon;
                    // any other value leaves Mode at its default.
                    switch (item.sku.groupon_type)
                    {
                        case 1:
                            info.Mode = CouponMode.ExchangeGift;
                            break;
                        case 2:
                            info.Mode = CouponMode.Reduce;
                            break;
                        default: break;
                    }
                    // Amount is set only when both sku and amount are present, converted from
                    // original_amount through Fen2Yuan.
                    if (item.amount != null)
                    {
                        info.Amount = DecimalUtils.Fen2Yuan(item.amount.original_amount);
                    }
                }
                list.Add(info);
            }
            return list;
        }


        public void VerifyCoupon(DouYinData douyinData)
        {
            Assert.NotNull(douyinData, "参数douyinData不能为空");
            // Verify already raises on a missing response or platform error code;
            // CheckCouponResult then raises on the per-certificate outcome.
            var param = BuildVerifyParam(douyinData);
            var result = _douyinCouponApi.Verify(param);
            CheckCouponResult(result);
        }

        /// <summary>
        /// Passes the certificate items and verify token through unchanged; poiId and memberId are
        /// left unset here.
        /// </summary>
        private static DouYinVerifyParam BuildVerifyParam(DouYinData douyinData)
        {
            return new DouYinVerifyParam()
            {
                encryptedCodes = douyinData.certificates,
                verifyToken = douyinData.verify_token
            };
        }

        /// <summary>
        /// data is non-null here because Verify ran it through CheckAndGetResult. Only the first
        /// verify result is examined, matching the single certificate each prepared DouYinData
        /// holds; a nonzero result raises with its msg.
        /// </summary>
        private static void CheckCouponResult(DouYinCouponResult couponResult)
        {
            if (couponResult.data.verify_results == null || couponResult.data.verify_results.Count == 0)
            {
                throw new ServiceException("抖音未返回券信息");
            }
            var item = couponResult.data.verify_results[0];
            if (item.result != 0)
            {
                throw new ServiceException(item.msg);
            }
        }


        /// <summary>
        /// Same parameters as VerifyCoupon plus the member id; the returned data is handed back
        /// with no result check.
        /// </summary>
        public DouYinVerifyAndExchangeData VerifyAndExchange(DouYinData douyinData,long memberId)
        {
            Assert.NotNull(douyinData, "参数douyinData不能为空");
            var param = BuildVerifyParam(douyinData);
            param.memberId = memberId;
            return _douyinCouponApi.VerifyAndExchange(param);
        }
    }
}
