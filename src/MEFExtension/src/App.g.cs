using System;
using System.Windows;

namespace MEFExtension
{
    public partial class App : Application
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/MEFExtension;component/src/App.xaml", UriKind.Relative));
        }
    }
}
