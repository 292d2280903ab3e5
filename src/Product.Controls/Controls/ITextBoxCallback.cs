using System;

namespace Product.Controls.Controls
{
    /// <summary>
    /// OverMaxAction is called when TextBoxBehaviors rejects a value above MaxValue.
    /// </summary>
    public interface ITextBoxCallback
    {
        Action OverMaxAction { get; set; }
    }
}
