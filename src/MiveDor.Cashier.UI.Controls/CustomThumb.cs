/*
 * A Thumb for touch screens that captures the touching device in the preview touch-down stage,
 * before the base Thumb handling runs.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    // 自定义的 Thumb 类
    public class CustomThumb : Thumb
    {
        // 用于存储当前的触摸设备
        private TouchDevice _currentDevice;

        protected override void OnPreviewTouchDown(TouchEventArgs e)
        {
            // 保存当前的触摸设备
            _currentDevice = e.TouchDevice;
            // 捕获触摸事件，确保后续的触摸操作都由当前 Thumb 处理
            CaptureTouch(e.TouchDevice);
            base.OnPreviewTouchDown(e);
        }
    }
}
