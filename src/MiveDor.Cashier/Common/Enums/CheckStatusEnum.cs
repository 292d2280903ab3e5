/*
 * Connection check states, each labelled by a Chinese Description attribute.
 */
using System.ComponentModel;

namespace MiveDor.Cashier.Common.Enums;

public enum CheckStatusEnum
{
    [Description("未检测")] None,

    [Description("已连接")] Connect,

    [Description("已离线")] Offline
}
