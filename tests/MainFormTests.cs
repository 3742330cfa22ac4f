using System.IO;
using System.Windows.Forms;
using Talsatec.BookReader;
using Xunit;

namespace Tests
{
    public class MainFormTests
    {
        [Fact]
        public void OpensAFileGivenOnTheCommandLine()
        {
            string path = Reader.MakePdf("two-pages.pdf", new[] { "First page. It has two sentences." }, new[] { "Second page." });
            using (MainForm form = Reader.Open(path))
            {
                Assert.Equal("Talsatec BookReader - two-pages", form.Text);
                Assert.Equal("1", Reader.Get<TextBox>(form, "mGoToPageTxt").Text);
                Assert.Contains("2", Reader.Get<Label>(form, "mPageLbl").Text);
                Assert.True(Reader.Get<Button>(form, "mPlayBtn").Enabled);
            }
        }
    }
}
