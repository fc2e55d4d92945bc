using System;
using System.Windows;
using System.Windows.Controls;

namespace MEFExtension
{
    public partial class MainPage : UserControl
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/MEFExtension;component/src/MainPage.xaml", UriKind.Relative));
        }
    }
}
