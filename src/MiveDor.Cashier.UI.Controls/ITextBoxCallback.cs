/*
 * Declares a settable action that TextBoxBehaviors invokes when a typed numeric value exceeds
 * MaxValue.
 */
using System;

namespace MiveDor.Cashier.UI.Controls
{
    public interface ITextBoxCallback
    {
        Action OverMaxAction { get; set; }
    }
}
