using System.Collections.Generic;
using System.Windows.Controls;
using Xunit;

namespace MEFExtension.Tests
{
    public class ViewModelTests
    {
        [Fact]
        public void CloneIsANewInstanceWithTheSameValuesAndClonedContent()
        {
            var source = new UserControl { Name = "Control", Content = new TextBlock { Name = "Block", Text = "Text" } };

            var clone = ViewModel.Clone(source);

            Assert.NotSame(source, clone);
            Assert.Equal("Control", clone.Name);
            var content = Assert.IsType<TextBlock>(clone.Content);
            Assert.NotSame(source.Content, content);
            Assert.Equal(("Block", "Text"), (content.Name, content.Text));
        }

        [Fact]
        public void CloneCopiesACollectionsItemsThroughItsIndexer()
        {
            var source = new List<TextBlock> { new TextBlock { Text = "First" }, new TextBlock { Text = "Second" } };

            var clone = ViewModel.Clone(source);

            Assert.Equal(new[] { "First", "Second" }, clone.ConvertAll(item => item.Text));
            Assert.DoesNotContain(clone, source.Contains);
        }
    }
}
