using MiveDor.Cashier.Service.ServerApi.Model;

namespace MiveDor.Cashier.Model.OEM
{
    /// <summary>
    /// Branding for this white-label client. Each image property holds a string for that image;
    /// which screen shows it is given in its summary.
    /// </summary>
    public class OemInfo : ApiResponse
    {
        /// <summary>
        /// 公司名称
        /// </summary>
        public string companyName
        {
            get; set;
        }
        /// <summary>
        /// 简介
        /// </summary>
        public string briefIntroduction
        {
            get; set;
        }
        /// <summary>
        /// 公司网址
        /// </summary>
        public string webUrl
        {
            get; set;
        }
        /// <summary>
        /// 首页右侧服务咨询电话
        /// </summary>
        public string indexRightServiceConsultationPhone
        {
            // A phone number shown on the right side of the home page.
            get; set;
        }
        /// <summary>
        /// 客户端启动页面中logo图片
        /// </summary>
        public string clientBootPageMiddleLogo
        {
            get; set;
        }
        /// <summary>
        /// 客户端启动页面右侧logo图片
        /// </summary>
        public string clientBootPageRightLogo
        {
            get; set;
        }
        /// <summary>
        /// 客户端登录页左侧大广告图
        /// </summary>
        public string clientLoginLeftBigAdImages
        {
            get; set;
        }
        /// <summary>
        /// 客户端登录页logo
        /// </summary>
        public string clientLoginLogoImage
        {
            get; set;
        }
        /// <summary>
        /// 客户端下载长logo
        /// </summary>
        public string clientDownloadLogo
        {
            get; set;
        }
        /// <summary>
        /// 客户端副屏左侧方形图标
        /// </summary>
        public string clientSecondScreenLogo
        {
            get; set;
        }
        /// <summary>
        /// 客户端副屏右侧大广告图
        /// </summary>
        public string clientSecondScreenImage
        {
            get; set;
        }
        /// <summary>
        /// 客户端副屏顶部小logo
        /// </summary>
        public string clientGuestDisplayLogo
        {
            get; set;
        }
        /// <summary>
        /// 客户端收银端logo
        /// </summary>
        public string clientCashierLogo
        {
            get; set;
        }
    }
}
