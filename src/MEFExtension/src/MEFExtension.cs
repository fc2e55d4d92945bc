/*
 * Lets XAML elements act as MEF exports and be copied into panels. Setting the MEFExport attached
 * property on an element registers that element, under the given contract name, with one shared
 * XAMLProvider. ViewModel's static constructor composes an instance against the executing assembly
 * plus that provider, which fills a static list of "UIPart" exports. Setting ViewBinder to true on
 * a Panel then adds a reflection-made copy of each listed part to that panel's children. The
 * export table and the part list are static, so every instance and callback shares them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Reflection;

namespace MEFExtension
{
    public class ViewModel
    {
        /// <summary>
        /// Static so the list filled by composing any instance is the same one OnViewBound reads;
        /// the setter below replaces it outright.
        /// </summary>
        private static List<FrameworkElement> _uiParts = new List<FrameworkElement>();
        /// <summary>
        /// Every export under contract "UIPart", from the catalog or from XAMLProvider, arrives
        /// here as a FrameworkElement.
        /// </summary>
        [ImportMany("UIPart", AllowRecomposition = true)]
        public List<FrameworkElement> UIParts
        {
            set
            {
                _uiParts = value;
            }

            get
            {
                return _uiParts;
            }
        }

        public ViewModel()
        {
            // Parts defined in this assembly come from the catalog; parts registered from XAML
            // come from the provider passed next.
            var catalog = new AssemblyCatalog(System.Reflection.Assembly.GetExecutingAssembly());

            var container = new CompositionContainer(catalog, XAMLProvider.GetXAMLExportProvider());

            // Satisfies the UIParts import, which writes into the shared static list.
            container.ComposeParts(this);
        }

        /// <summary>
        /// Runs once before the first use of ViewModel's statics, such as ViewBinderProperty, so
        /// the part list is filled by the time a ViewBinder value is set.
        /// </summary>
        static ViewModel()
        {
            new ViewModel();
        }

        public static readonly DependencyProperty ViewBinderProperty = DependencyProperty.RegisterAttached(
           "ViewBinder", typeof(bool), typeof(ViewModel), new PropertyMetadata(OnViewBound));

        /// <summary>
        /// Acts only on a change to true on a Panel; false, null or a non-Panel target leave the
        /// tree unchanged.
        /// </summary>
        public static void OnViewBound(object sender, DependencyPropertyChangedEventArgs args)
        {
            // can't pass data cross this boundary - so just have to cast the view because its already being instantiated - this maybe will work for some things, but not for other
            if (args.NewValue != null && args.NewValue.GetType().Equals(typeof(bool)) && (bool)args.NewValue)
            {
                var panel = sender as Panel;
                // copy and add to the parent - say stackpanel!
                if (panel != null)
                {
                    // ensure that the UIs are cloned in every time, because otherwise we end up passing a reference, which screws up with muliple clients
                    foreach (var original in _uiParts)
                    {
                        var cloned = Clone<FrameworkElement>(original);
                        
                        // Each copy gets a fresh GUID name instead of the original's, and the
                        // second copy appended below carries that name along with the other
                        // read/write properties.
                        cloned.SetValue(FrameworkElement.NameProperty, Guid.NewGuid().ToString());

                        panel.Children.Add(Clone(cloned));
                    }
                }
            }
        }
        public static bool GetViewBinder(DependencyObject obj) { return (bool)obj.GetValue(ViewBinderProperty); }
        public static void SetViewBinder(DependencyObject obj, bool value) { obj.SetValue(ViewBinderProperty, value); }

        // required bc silverlight doesn't fully support deep cloning
        public static T Clone<T>(T source)
        {
            // The source's runtime type is created through its parameterless constructor, so T can
            // be a base type such as DependencyObject in the recursive calls.
            T target = (T)Activator.CreateInstance(source.GetType());
            PropertyInfo[] piList = source.GetType().GetProperties();
            foreach (PropertyInfo propertyInfo in piList)
            {
                // Read/write properties are copied, with nested DependencyObjects cloned
                // recursively. ResourceDictionary values are neither cloned nor assigned, which
                // leaves the target's own. Null values are assigned as they are.
                if (propertyInfo.GetGetMethod() != null && propertyInfo.GetSetMethod() != null)
                {
                    if (propertyInfo.Name != "Item")
                    {
                        object objPropertyValue = propertyInfo.GetGetMethod().Invoke(source, null);

                        if (objPropertyValue != null &&
                              objPropertyValue is DependencyObject &&
                              !(objPropertyValue is ResourceDictionary))
                        {
                            objPropertyValue = Clone((DependencyObject)objPropertyValue);
                        }
                        if ((objPropertyValue) is ResourceDictionary == false) propertyInfo.GetSetMethod().Invoke(target, new object[] { objPropertyValue });
                    }
                    else
                    {
                        // A read/write indexer named Item is treated as a list: Count is read from
                        // the declaring type, and each element at 0..Count-1 is cloned if it is a
                        // DependencyObject and passed to the target's Add. For example, Count 3
                        // gives three Add calls.
                        int totalItems = (int)propertyInfo.ReflectedType.GetProperty("Count").GetGetMethod().Invoke(source, null);
                        for (int loop = 0; loop < totalItems; loop++)
                        {
                            object objPropertyValue = propertyInfo.GetGetMethod().Invoke(source, new object[] { loop });
                            if (objPropertyValue != null && objPropertyValue is DependencyObject)
                            {
                                objPropertyValue = Clone((DependencyObject)objPropertyValue);
                            }
                            propertyInfo.ReflectedType.GetMethod("Add").Invoke(target, new object[] { objPropertyValue });
                        }
                    }
                }
                else if (propertyInfo.GetGetMethod() != null && propertyInfo.Name != "Item" && propertyInfo.GetGetMethod().Invoke(source, null) is IList items)
                {
                    // Read-only collection properties such as a panel's Children can't be
                    // assigned, so the target's own list is filled item by item, with elements
                    // cloned because one element can have only one parent. Other read-only
                    // properties are skipped.
                    var targetItems = (IList)propertyInfo.GetGetMethod().Invoke(target, null);
                    foreach (object item in items)
                    {
                        targetItems.Add(item is DependencyObject ? Clone((DependencyObject)item) : item);
                    }
                }
            }
            return target;
        }
    }

    public class XAMLProvider : ExportProvider
    {
        /// <summary>
        /// Keyed by definition, but lookups match ContractName case-insensitively, so "UIPart" and
        /// "uipart" share one list.
        /// </summary>
        private static readonly Dictionary<ExportDefinition, List<Export>> _exports = new Dictionary<ExportDefinition, List<Export>>();
        /// <summary>
        /// The single instance both the MEFExport callback and ViewModel's container use.
        /// </summary>
        private static readonly XAMLProvider _provider = new XAMLProvider();
        public static DependencyProperty MEFExportProperty = DependencyProperty.RegisterAttached(
           "MEFExport", typeof(string), typeof(XAMLProvider), new PropertyMetadata(OnMEFExport));


        /// <summary>
        /// Guards AddExport's check-then-add on the static table.
        /// </summary>
        private static readonly Object _sync = new object();

        // a bit of hack to have this
        public static void OnMEFExport(object sender, DependencyPropertyChangedEventArgs args)
        {
            // just want to call the provider stuff
            if (args.NewValue != null && !string.IsNullOrEmpty(args.NewValue.ToString()))
            {
                // Any non-empty value registers the element itself under that name; clearing the
                // property removes no earlier registration.
                var contractName = args.NewValue.ToString();
                _provider.AddExport(contractName, sender);
            }
        }

        public static string GetMEFExport(DependencyObject obj) { return (string)obj.GetValue(MEFExportProperty); }
        public static void SetMEFExport(DependencyObject obj, string value) { obj.SetValue(MEFExportProperty, value); }

        public static XAMLProvider GetXAMLExportProvider()
        {
            return _provider;
        }

        public void AddExport(string contractName, object export)
        {
            lock (_sync)
            {
                // The query is lazy: First below runs it again, so after a new definition is added
                // it finds that entry.
                var keyValuePair = _exports.Where(kvp => string.Compare(kvp.Key.ContractName, contractName, StringComparison.OrdinalIgnoreCase) == 0);
                if (keyValuePair.Count() == 0)
                {
                    var exportDefinition = new ExportDefinition(contractName, new Dictionary<string, Object>());
                    _exports.Add(exportDefinition, new List<Export>());
                }

                // The value factory returns the registered object itself, so registering one
                // element twice adds two exports of the same instance.
                var newExport = new Export(contractName, () => export);
                keyValuePair.First().Value.Add(newExport);
            }
        }

        protected override IEnumerable<Export> GetExportsCore(ImportDefinition definition, AtomicComposition atomicComposition)
        {
            // Only contract-based imports with a non-empty name are answered; anything else gets
            // an empty sequence.
            var contractBasedImportDef = definition as ContractBasedImportDefinition;
            var exportsList = Enumerable.Empty<Export>();

            if (contractBasedImportDef != null)
            {
                var contractName = contractBasedImportDef.ContractName;
				
				if (!string.IsNullOrEmpty(contractName))
				{
					var results = _exports.Where(kvp => string.Compare(kvp.Key.ContractName, contractName, StringComparison.OrdinalIgnoreCase) == 0);

					var matchingExports = results.Select(_ => _.Value);

					if (matchingExports.Count() > 0)
					{
						// The whole stored list for the contract is returned, so an ImportMany
						// receives every registration.
						exportsList = matchingExports.First();
					}
				}
					

                
            }
            return exportsList;
        }
    }
}
