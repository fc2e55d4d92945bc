// A stand-in for the Silverlight runtime: Application, with LoadComponent building a XAML page onto its component.
using System;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        private const string PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        public event StartupEventHandler Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public UIElement RootVisual { get; set; }

        // The browser plug-in's start: what escapes Startup goes to UnhandledException, and on only when no handler marks it Handled.
        public static void Start(Application application)
        {
            try
            {
                application.Startup?.Invoke(application, new StartupEventArgs());
            }
            catch (Exception exception)
            {
                var args = new ApplicationUnhandledExceptionEventArgs(exception, false);
                application.UnhandledException?.Invoke(application, args);
                if (!args.Handled)
                {
                    throw;
                }
            }
        }

        public static void Close(Application application)
        {
            application.Exit?.Invoke(application, EventArgs.Empty);
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var assembly = component.GetType().Assembly;
            var resourceName = resourceLocator.OriginalString.Split(";component/")[1];
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                Build(component, XElement.Load(stream), assembly);
            }
        }

        private static void Build(object target, XElement element, Assembly assembly)
        {
            foreach (var attribute in element.Attributes())
            {
                var name = attribute.Name;
                // Attributes in the XAML language namespace, x:Name among them, are skipped, so
                // this stub gives an element no Name from x:Name, unlike Silverlight, which sets
                // the element's Name from it.
                if (attribute.IsNamespaceDeclaration || name.NamespaceName == XamlNamespace)
                {
                    continue;
                }

                var parts = name.LocalName.Split('.');
                if (parts.Length == 2)
                {
                    var setter = ResolveType(name.Namespace + parts[0], assembly).GetMethod("Set" + parts[1]);
                    setter.Invoke(null, new[] { target, Convert.ChangeType(attribute.Value, setter.GetParameters()[1].ParameterType) });
                }
                else
                {
                    var property = target.GetType().GetProperty(name.LocalName);
                    property.SetValue(target, Convert.ChangeType(attribute.Value, property.PropertyType));
                }
            }

            foreach (var child in element.Elements())
            {
                // Child elements are placed only into a Panel's Children or a UserControl's
                // Content here, while Silverlight's parser also fills other content properties,
                // such as a ContentControl's Content.
                var instance = (UIElement)Activator.CreateInstance(ResolveType(child.Name, assembly));
                Build(instance, child, assembly);
                if (target is Panel panel)
                {
                    panel.Children.Add(instance);
                }
                else
                {
                    ((UserControl)target).Content = instance;
                }
            }
        }

        private static Type ResolveType(XName name, Assembly assembly)
        {
            var type = name.NamespaceName == PresentationNamespace
                ? typeof(Application).Assembly.GetType("System.Windows.Controls." + name.LocalName)
                : assembly.GetType(name.NamespaceName.Replace("clr-namespace:", "") + "." + name.LocalName);
            return type ?? throw new ArgumentException("Unknown XAML element " + name.LocalName);
        }
    }
}
