// Stand-in for DevExpress.XtraTab (third-party UI library, not available here): a tab control
// over the WinForms TabControl whose pages are TabPages.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage
    {
    }

    public class TabPageChangedEventArgs : EventArgs
    {
    }

    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    /// <summary>
    /// SelectedPageChanged is raised when another page is selected. A page selected between
    /// BeginInit and EndInit (before its handler is attached, as designer code does) is selected
    /// at EndInit, and the event is raised once for it then.
    /// </summary>
    public class XtraTabControl : TabControl, ISupportInitialize
    {
        private bool _initializing;
        private XtraTabPage _initPage;

        public XtraTabControl()
        {
            SelectedIndexChanged += (s, e) =>
            {
                if (!_initializing)
                {
                    RaiseSelectedPageChanged();
                }
            };
        }

        public event TabPageChangedEventHandler SelectedPageChanged;

        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
            set
            {
                if (_initializing)
                {
                    // The page may not have been added yet; it is selected at EndInit.
                    _initPage = value;
                    return;
                }
                SelectedTab = value;
            }
        }

        public void BeginInit()
        {
            _initializing = true;
        }

        public void EndInit()
        {
            if (_initPage != null)
            {
                SelectedTab = _initPage;
            }
            _initializing = false;
            if (_initPage != null)
            {
                _initPage = null;
                RaiseSelectedPageChanged();
            }
        }

        private void RaiseSelectedPageChanged()
        {
            if (SelectedPageChanged != null)
            {
                SelectedPageChanged(this, new TabPageChangedEventArgs());
            }
        }
    }
}
