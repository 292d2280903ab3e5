/*
 * Wraps a member level as a bindable model. Each property setter stores the new value in its
 * backing field and then calls the inherited OnPropertyChanged with a lambda naming that property.
 * It skips both steps when the new value equals the old one. Because the field is assigned before
 * the call, any handler that reads the property sees the new value.
 */
using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 会员级别
    /// </summary>
    public class MemberLevelModel : BaseModel
    {

        #region Field

        private long mId;
        private string mLevelName;
        private string mMlName;
        private string mMlCode;
        private bool mDefaultFlag;

        #endregion

        #region Property

        public long id
        {
            get => mId;
            set
            {
                if (mId == value)
                {
                    return;
                }
                mId = value;
                this.OnPropertyChanged(() => this.id);
            }
        }

        public string LevelName
        {
            get => mLevelName;
            set
            {
                // The ordinal comparison is case-sensitive and treats two nulls as equal, so
                // setting "Gold" over "gold" notifies, setting null over null does not, and
                // setting null over an empty string does.
                if (string.Equals(mLevelName, value, StringComparison.Ordinal))
                {
                    return;
                }
                mLevelName = value;
                this.OnPropertyChanged(() => this.LevelName);
            }
        }

        public string mlName
        {
            get => mMlName;
            set
            {
                if (string.Equals(mMlName, value, StringComparison.Ordinal))
                {
                    return;
                }
                mMlName = value;
                this.OnPropertyChanged(() => this.mlName);
            }
        }

        public string mlCode
        {
            get => mMlCode;
            set
            {
                if (string.Equals(mMlCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                mMlCode = value;
                this.OnPropertyChanged(() => this.mlCode);
            }
        }

        /// <summary>
        /// As with the other setters, assigning the same flag again raises no notification.
        /// </summary>
        public bool defaultFlag
        {
            get => mDefaultFlag;
            set
            {
                if (mDefaultFlag == value)
                {
                    return;
                }
                mDefaultFlag = value;
                this.OnPropertyChanged(() => this.defaultFlag);
            }
        }

        #endregion

    }
}
