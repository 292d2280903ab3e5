using System;

namespace MiveDor.Cashier
{
    /// <summary>
    /// 授权结果
    /// </summary>
    public class AuthorizedEventArgs : EventArgs
    {
        /// <summary>
        /// 是否当前用户自己授权
        /// </summary>
        public bool IsSelfLicensing { get; private set; }

        /// <summary>
        /// 当前用户自己授权
        /// </summary>
        public static AuthorizedEventArgs SelfLicensing()
        {
            return new AuthorizedEventArgs { IsSelfLicensing = true };
        }
    }
}
