/*
 * Registers the code-pages encoding provider from a module initializer. The initializer runs once
 * when this assembly's module loads, so no explicit startup call is needed.
 */
using System.Runtime.CompilerServices;
using System.Text;

namespace MiveDor.Cashier.Infrastructure.Text
{
    /// <summary>
    /// .NET只自带UTF与ASCII编码；小票机、标签机和条码秤用的GB18030、GBK等代码页编码由
    /// CodePagesEncodingProvider提供。程序集加载时即注册，任何Encoding.GetEncoding("GB18030")之前都已可用。
    /// </summary>
    internal static class CodePagesRegistration
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
    }
}
