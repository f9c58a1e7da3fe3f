/*
 * Extends ListView so that window message 0x115 raises a public Scroll event: WndProc spots the
 * message, and OnScroll calls the subscribers held in a private delegate while discarding any
 * exceptions they throw.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace EspaProgWin
{
    public class ListViewWithScrollEvent : ListView
    {
        private IContainer components = null;

        public ListViewWithScrollEvent()
        {
            InitializeComponent();
        }

        protected override void WndProc(ref Message m)
        {
            // Subscribers run before base.WndProc handles the message, and every message, matching
            // or not, still reaches the base.
            if (m.Msg == 0x115)
            {
                OnScroll(new EventArgs());
            }
            base.WndProc(ref m);
        }

        private event EventHandler<EventArgs> _Scroll;
        public event EventHandler<EventArgs> Scroll
        {
            add
            {
                _Scroll += value;
            }
            remove
            {
                _Scroll -= value;
            }
        }

        protected virtual void OnScroll(EventArgs e)
        {
            try
            {
                // The delegate is null when nobody has subscribed, so no call is made.
                if (_Scroll != null)
                {
                    _Scroll(this, e);
                }
            }
            catch
            {
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
