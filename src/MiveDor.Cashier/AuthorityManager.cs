/*
 * Answers permission and discount-limit questions for the cashier through one lazily created
 * shared instance. Privilege checks read the user from Global.UserInfo and the authority list from
 * ShareData, and discount limits read ShareData.CurSpecialAuths. Every Authorize overload ends in
 * the one taking Action<AuthorizedEventArgs>. That overload passes SelfLicensing arguments to its
 * callback at once without using the key, so the wrapped operation runs right away, either on the
 * caller's thread or dispatched to the UI thread.
 */
using System;
using System.Windows;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.UI;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Logging;

namespace MiveDor.Cashier
{
    public class AuthorityManager
    {
        private static AuthorityManager _instance = null;
        private static readonly object LockObj = new object();

        private int _maxSingleDiscount;
        private int _maxRechargeDiscount;

        public static AuthorityManager Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids taking the lock once the instance
                // exists, and the inner test keeps two threads that both saw null from creating
                // two instances.
                if (_instance == null)
                {
                    lock (LockObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new AuthorityManager();
                        }
                    }
                }
                return _instance;
            }
        }

        public void GetAuthority(AuthorityKey key, Action<bool> authorityCallBack)
        {
            if (authorityCallBack != null)
                authorityCallBack.Invoke(IsCurrentUserHasPrivilege(key));
        }

        public void Authorize(AuthorityKey key, Action operation)
        {
            // A one-parameter lambda binds to the Action<AuthorizedEventArgs> overload, and the
            // operation runs only when those arguments are non-null.
            Authorize(key, (e) =>
            {
                if (e != null)
                {
                    operation?.Invoke();
                }
            });
        }
        public void AuthorizeDispatch(AuthorityKey key, Action dispatchOperation)
        {
            Authorize(key, (a) =>
            {
                if (a != null)
                {
                    InvocationHelper.DispatchInUiThread(dispatchOperation);
                }
            });
        }

        public void Authorize(AuthorityKey authority, Action<AuthorizedEventArgs> onAuthorized)
        {
            onAuthorized?.Invoke(AuthorizedEventArgs.SelfLicensing());
        }

        /// <summary>
        /// Admins get 0, and a missing special-authority record or an empty rate gives 100;
        /// otherwise the rate text is parsed, so "30" returns 30. Unparsable text makes
        /// int.TryParse set the value to 0, and that 0 is returned. A null authorizer returns the
        /// stored field instead.
        /// </summary>
        public int GetMaxSingleDiscount(PosWorker authorizer)
        {
            if (authorizer != null)
            {
                if (authorizer.Admin)
                    return 0;
                if (ShareData.CurSpecialAuths == null)
                {
                    return 100;
                }

                if (string.IsNullOrEmpty(ShareData.CurSpecialAuths.singleProductDiscountRate))
                    return 100;

                var maxSingleDiscount = 100;
                int.TryParse(ShareData.CurSpecialAuths.singleProductDiscountRate, out maxSingleDiscount);
                return maxSingleDiscount;
            }
            else
            {
                return _maxSingleDiscount;
            }
        }

        /// <summary>
        /// Follows the same order of checks as GetMaxSingleDiscount, but reads
        /// rechargeDiscountRate.
        /// </summary>
        public int GetMaxRechargeDiscount(PosWorker authorizer)
        {
            if (authorizer != null)
            {
                if (authorizer.Admin)
                    return 0;
                if (ShareData.CurSpecialAuths == null)
                {
                    return 100;
                }

                if (string.IsNullOrEmpty(ShareData.CurSpecialAuths.rechargeDiscountRate))
                    return 100;

                var maxrechargeDiscount = 100;
                int.TryParse(ShareData.CurSpecialAuths.rechargeDiscountRate, out maxrechargeDiscount);
                return maxrechargeDiscount;
            }
            else
            {
                return _maxRechargeDiscount;
            }
        }

        /// <summary>
        /// Order matters: no logged-in user denies, an admin passes, being offline or having no
        /// loaded list passes, and otherwise the list must hold the key's text plus "-Flag", so a
        /// key named K needs "K-Flag".
        /// </summary>
        public bool IsCurrentUserHasPrivilege(AuthorityKey key)
        {
            if (Global.UserInfo == null)
            {
                return false;
            }
            if (Global.UserInfo.IsAdmin())
                return true;

            if (!GlobalData.Instance.IsOnline || ShareData.CurUserAuthorities == null)
                return true;
            else
                return ShareData.CurUserAuthorities.Contains(key + "-Flag");
        }
    }
}
