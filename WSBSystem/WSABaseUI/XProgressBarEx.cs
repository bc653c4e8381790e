using System.Windows.Controls;

namespace WSABaseUI
{
    /// <summary>
    /// A progress bar that can show its count, "value / maximum", as its tooltip.
    /// </summary>
    public class XProgressBarEx : ProgressBar
    {
        private bool m_bCountLabel = true;

        public void EnableCountLabel(bool bEnable)
        {
            m_bCountLabel = bEnable;
            OnValueChanged(Value, Value);
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            ToolTip = m_bCountLabel ? newValue + " / " + Maximum : null;
        }
    }
}
