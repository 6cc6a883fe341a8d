/*
 * Checks the first screen after start, before any command, for its home sections, then opens the
 * menu and checks its page and contact row.
 */
using Xunit;

namespace AcademyMobileApp.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void J01_StartShowsMenuAndHomeSections()
        {
            Shows("آخرین اخبار");
            Assert.Contains("طراحی مقدماتی", Screen);
            Assert.Contains("مینا حسینی", Screen);
            Assert.Contains("نمایشگاه نقاشی", Screen);

            Do("menu");
            Assert.Contains("(MenuPage)", Screen);
            Assert.Contains("row: تماس باما", Screen);
        }
    }
}
