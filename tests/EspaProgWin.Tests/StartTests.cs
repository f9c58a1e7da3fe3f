/*
 * Checks that the text lookup returns a key with no entry unchanged, and disables parallel test
 * runs across the assembly.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EspaProgWin.Tests
{
    public class StartTests
    {
        [Fact]
        public void TextReturnsKeyWithoutEntry()
        {
            Assert.Equal("#KeinEintrag", MainWindow._Text("#KeinEintrag"));
        }
    }
}
