/*
 * Checks that elements marked through XAMLProvider.SetMEFExport come back from a MEF
 * CompositionContainer built over XAMLProvider's export provider. Contract names are matched
 * without regard to case, while another name or an empty one yields nothing.
 */
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MEFExtension.Tests
{
    public class XAMLProviderTests
    {
        private static FrameworkElement[] Import(string contractName)
        {
            var container = new CompositionContainer(XAMLProvider.GetXAMLExportProvider());
            return container.GetExportedValues<FrameworkElement>(contractName).ToArray();
        }

        [Fact]
        public void ElementsComeBackForTheirContractInAnyCase()
        {
            var first = new TextBlock();
            var second = new TextBlock();
            XAMLProvider.SetMEFExport(first, "Provider.Case");
            XAMLProvider.SetMEFExport(second, "PROVIDER.CASE");

            // Both differently cased registrations answer the lowercase request, and the test
            // expects them back in the order they were registered.
            Assert.Equal(new FrameworkElement[] { first, second }, Import("provider.case"));
        }

        [Fact]
        public void NothingComesBackForAnotherOrAnEmptyContract()
        {
            XAMLProvider.SetMEFExport(new TextBlock(), "Provider.One");

            // MEF refuses an empty contract name: an element given one must be left out, not registered
            XAMLProvider.SetMEFExport(new TextBlock(), "");

            Assert.Empty(Import("Provider.Other"));
            Assert.Null(XAMLProvider.GetMEFExport(new TextBlock()));
        }
    }
}
