/*
 * Bindable record for one advertising item: tenant and audit fields, a title, a source file name,
 * begin and end times, an enabled flag, a media type, and video and image references. Each setter
 * returns early on an equal value; otherwise it updates its field and passes the matching
 * ModelPropertyNames key to OnPropertyChanged. Several keys, such as id and tenantId, are the same
 * ones SystemSettingModel uses, which works because each notification comes from its own instance.
 * No property checks its value against the others.
 */
using MiveDor.Cashier.Infrastructure.Model;
using System;
using System.ComponentModel.DataAnnotations;
namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// (model)
    /// </summary>
    public class ViceAdvertising : BaseModel
    {
        /// <summary>
        /// Until assigned, strings read as null and the two integers as 0, so a new instance reads
        /// as enabled = 0.
        /// </summary>
        private string _id;
        private string _tenantid;
        private string _memo;
        private string _createuser;
        private string _createdate;
        private string _modifyuser;
        private string _title;
        private string _rawfilename;
        private string _begintime;
        private string _endtime;
        private int _enabled;
        private int _mediastype;
        private string _video;
        private string _images;

        public string id
        {
            get { return _id; }
            set
            {
                if (string.Equals(_id, value, StringComparison.Ordinal))
                    return;
                _id = value;
                OnPropertyChanged(ModelPropertyNames.id);
            }
        }
        public string tenantId
        {
            get { return _tenantid; }
            set
            {
                if (string.Equals(_tenantid, value, StringComparison.Ordinal))
                    return;
                _tenantid = value;
                OnPropertyChanged(ModelPropertyNames.tenantId);
            }
        }
        public string memo
        {
            get { return _memo; }
            set
            {
                if (string.Equals(_memo, value, StringComparison.Ordinal))
                    return;
                _memo = value;
                OnPropertyChanged(ModelPropertyNames.memo);
            }
        }
        public string createUser
        {
            get { return _createuser; }
            set
            {
                if (string.Equals(_createuser, value, StringComparison.Ordinal))
                    return;
                _createuser = value;
                OnPropertyChanged(ModelPropertyNames.createUser);
            }
        }
        public string createDate
        {
            get { return _createdate; }
            set
            {
                if (string.Equals(_createdate, value, StringComparison.Ordinal))
                    return;
                _createdate = value;
                OnPropertyChanged(ModelPropertyNames.createDate);
            }
        }
        public string modifyUser
        {
            get { return _modifyuser; }
            set
            {
                if (string.Equals(_modifyuser, value, StringComparison.Ordinal))
                    return;
                _modifyuser = value;
                OnPropertyChanged(ModelPropertyNames.modifyUser);
            }
        }
        public string title
        {
            get { return _title; }
            set
            {
                // A title that differs only in letter case is a new value, since the comparison is
                // ordinal.
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;
                _title = value;
                OnPropertyChanged(ModelPropertyNames.title);
            }
        }
        public string rawFileName
        {
            get { return _rawfilename; }
            set
            {
                if (string.Equals(_rawfilename, value, StringComparison.Ordinal))
                    return;
                _rawfilename = value;
                OnPropertyChanged(ModelPropertyNames.rawFileName);
            }
        }
        public string beginTime
        {
            get { return _begintime; }
            set
            {
                // beginTime and endTime are strings compared ordinally; nothing here checks that
                // the end follows the begin or that either parses as a time.
                if (string.Equals(_begintime, value, StringComparison.Ordinal))
                    return;
                _begintime = value;
                OnPropertyChanged(ModelPropertyNames.beginTime);
            }
        }
        public string endTime
        {
            get { return _endtime; }
            set
            {
                if (string.Equals(_endtime, value, StringComparison.Ordinal))
                    return;
                _endtime = value;
                OnPropertyChanged(ModelPropertyNames.endTime);
            }
        }
        public int enabled
        {
            get { return _enabled; }
            set
            {
                // enabled is an int rather than a bool, so any integer is accepted; the setter
                // skips the notification only when the number is unchanged.
                if (_enabled == value)
                    return;
                _enabled = value;
                OnPropertyChanged(ModelPropertyNames.enabled);
            }
        }
        public int mediaType
        {
            get { return _mediastype; }
            set
            {
                // mediaType is stored as given with no link to video or images; those two strings
                // may be set or empty regardless of its value.
                if (_mediastype == value)
                    return;
                _mediastype = value;
                OnPropertyChanged(ModelPropertyNames.mediaType);
            }
        }
        public string video
        {
            get { return _video; }
            set
            {
                if (string.Equals(_video, value, StringComparison.Ordinal))
                    return;
                _video = value;
                OnPropertyChanged(ModelPropertyNames.video);
            }
        }
        public string images
        {
            get { return _images; }
            set
            {
                // images is a single string, so replacing it with text that differs only in order
                // or spacing still counts as a change and triggers OnPropertyChanged.
                if (string.Equals(_images, value, StringComparison.Ordinal))
                    return;
                _images = value;
                OnPropertyChanged(ModelPropertyNames.images);
            }
        }

    }
}
