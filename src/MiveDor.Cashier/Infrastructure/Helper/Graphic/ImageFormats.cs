namespace MiveDor.Cashier.Infrastructure.Helper.Graphic
{
    /// <summary>
    /// Formats are lowercase names without a leading dot.
    /// </summary>
    public static class ImageFormats
    {
        /// <summary>
        /// Bmp图片格式
        /// </summary>
        public const string Bmp = "bmp";

        /// <summary>
        /// Pcx图片格式
        /// </summary>
        public const string Pcx = "pcx";
    }
}
