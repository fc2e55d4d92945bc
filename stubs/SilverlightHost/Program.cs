// A stand-in for the Silverlight browser plug-in: starts the app, writes the page it shows as text, since no renderer exists here, then closes it.
using System;
using System.Windows;
using System.Windows.Controls;

namespace SilverlightHost
{
    public static class Program
    {
        public static void Main()
        {
            var app = new MEFExtension.App();
            Application.Start(app);
            Write(app.RootVisual, 0);
            Application.Close(app);
        }

        private static void Write(UIElement element, int depth)
        {
            if (element == null)
            {
                return;
            }
            Console.WriteLine("{0}{1} Name={2} Text={3}", new string(' ', depth * 2), element.GetType().Name, ((FrameworkElement)element).Name, (element as TextBlock)?.Text);
            var panel = element as Panel;
            if (panel != null)
            {
                foreach (var child in panel.Children)
                {
                    Write(child, depth + 1);
                }
            }
            var userControl = element as UserControl;
            if (userControl != null)
            {
                Write(userControl.Content, depth + 1);
            }
        }
    }
}
