/*
 * A view model that passes null to the MiveDorViewModelBase constructor and has a
 * LookFunctionShortcutKey method taking a list of UniformGrid panels, with an empty body.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class FunctionShortcutKeysViewModel : MiveDorViewModelBase
    {
        public FunctionShortcutKeysViewModel() : base(null)
        {
        }

        public void LookFunctionShortcutKey(List<UniformGrid> uniforms)
        {
        }
    }
}
