using System;
using System.Windows;

namespace cyvania.Controls
{
    // SKELETON: the shared-controls work replaces these bodies.
    public partial class ZENMETROProgressBox : Window
    {
        public enum EProduceState { IDLE, PAUSE, STOP }

        public EProduceState ProduceState { get; set; }

        public ZENMETROProgressBox()
        {
            InitializeComponent();
        }

        public void Cancel() => throw new NotImplementedException();
    }
}
