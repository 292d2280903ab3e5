// Stand-in for the Aliyun OSS SDK (Aliyun.OSS: OssClient, PutObjectResult, Tag,
// SetObjectTaggingRequest; Aliyun.OSS.Common.OssException). The file store is an outside service:
// this client reaches no server and keeps the objects in a folder on this machine, one folder a
// bucket under <temp>/oss/<endpoint>/, with the tags of an object beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Aliyun.OSS.Common;

namespace Aliyun.OSS
{
    public class OssClient
    {
        private readonly string _root;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret, string securityToken)
        {
            if (string.IsNullOrEmpty(endpoint))
            {
                throw new ArgumentException("endpoint must be given", nameof(endpoint));
            }
            _root = Path.Combine(Path.GetTempPath(), "oss", SafeName(endpoint));
        }

        /// <summary>
        /// Stores a copy of the file under the key; the ETag is the MD5 of its content in upper-case hex.
        /// </summary>
        public PutObjectResult PutObject(string bucketName, string key, string fileToUpload)
        {
            if (!File.Exists(fileToUpload))
            {
                throw new FileNotFoundException("File to upload not found.", fileToUpload);
            }
            var target = ObjectPath(bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(fileToUpload, target, true);
            using (var stream = File.OpenRead(target))
            using (var md5 = MD5.Create())
            {
                return new PutObjectResult { ETag = Convert.ToHexString(md5.ComputeHash(stream)) };
            }
        }

        /// <summary>
        /// Writes the tags of a stored object, one "key=value" a line; an unknown object throws
        /// OssException.
        /// </summary>
        public void SetObjectTagging(SetObjectTaggingRequest setObjectTaggingRequest)
        {
            var target = ObjectPath(setObjectTaggingRequest.BucketName, setObjectTaggingRequest.Key);
            if (!File.Exists(target))
            {
                throw new OssException("The specified key does not exist: " + setObjectTaggingRequest.Key);
            }
            File.WriteAllLines(target + ".tagging", setObjectTaggingRequest.Tags.Select(t => t.Key + "=" + t.Value));
        }

        private string ObjectPath(string bucketName, string key)
        {
            if (string.IsNullOrEmpty(bucketName) || string.IsNullOrEmpty(key))
            {
                throw new OssException("Bucket name and object key must be given.");
            }
            var parts = key.Split('/').Where(p => p.Length > 0).Select(SafeName);
            return Path.Combine(new[] { _root, SafeName(bucketName) }.Concat(parts).ToArray());
        }

        private static string SafeName(string name)
        {
            foreach (var c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return name == "." || name == ".." ? "_" : name;
        }
    }

    public class PutObjectResult
    {
        public string ETag { get; set; }
    }

    public class Tag
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }

    public class SetObjectTaggingRequest
    {
        public SetObjectTaggingRequest(string bucketName, string key, IList<Tag> tags)
        {
            BucketName = bucketName;
            Key = key;
            Tags = tags ?? new List<Tag>();
        }

        public string BucketName { get; }

        public string Key { get; }

        public IList<Tag> Tags { get; }
    }
}

namespace Aliyun.OSS.Common
{
    public class OssException : Exception
    {
        public OssException(string message)
            : base(message)
        {
        }
    }
}
