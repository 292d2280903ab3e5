/*
 * Packs every file under a folder, including subfolders, into one System.IO.Packaging package with
 * maximum compression. It returns true only when the package was written. It returns false without
 * writing when the source folder is missing, or when the target exists and IsOverride is false.
 * Other failures are passed to ExceptionHandler and also give false.
 */
using System;
using System.IO;
using System.IO.Packaging;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;

namespace MiveDor.Cashier.Service.Common.Upgrade
{
    public class UpgradeCompress
    {
        public static bool CompressFile(string SourceCompressFolder, string CompressFileName, bool IsOverride)
        {
            bool blResult = false;

            //源文件夹路径
            if (!Directory.Exists(SourceCompressFolder))
            {
                return blResult;
            }

            if (!IsOverride)
            {
                //检查是否存在
                if (File.Exists(CompressFileName))
                {
                    return blResult;
                }
            }

            try
            {
                // FileMode.Create replaces an existing package, which is why the IsOverride check
                // runs first.
                using (Package packageFile = Package.Open(CompressFileName, FileMode.Create))
                {
                    foreach (var file in Directory.EnumerateFiles(SourceCompressFolder, "*", SearchOption.AllDirectories))
                    {
                        // The part name is the file's folder with the source folder text removed,
                        // then its file name, so the folder layout is kept inside the package.
                        Uri fileUri = PackUriHelper.CreatePartUri(new Uri(Path.GetDirectoryName(file).Replace(SourceCompressFolder, string.Empty) + @"/" + Path.GetFileName(file), UriKind.Relative));
                        PackagePart part = packageFile.CreatePart(fileUri, "", CompressionOption.Maximum);

                        using (FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
                        {
                            fileStream.CopyTo(part.GetStream());
                        }

                    }
                }
                blResult = true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "压缩文件夹出错");
            }

            return blResult;

        }
    }
}
