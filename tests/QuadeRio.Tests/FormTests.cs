using System.Windows.Forms;
using Xunit;

namespace QuadeRio.Tests
{
    public class FormTests
    {
        [Fact]
        public void StartsAsProgramDoesWithFormatAndNamingLists()
        {
            using (var driver = new FormDriver())
            {
                var formats = driver.Get<ComboBox>("RadMainCategories");
                var naming = driver.Get<ComboBox>("RadSubSets");
                driver.OnUi(() => null);
                Assert.Equal(4, (int)driver.OnUi(() => formats.Items.Count));
                Assert.Equal(11, (int)driver.OnUi(() => naming.Items.Count));
                Assert.False((bool)driver.OnUi(() => driver.Get<Button>("btnStop").Visible));
            }
        }
    }
}
