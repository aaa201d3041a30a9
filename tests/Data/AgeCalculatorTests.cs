using Xunit;

namespace Tests.Data
{
    // The account screens show and send birthdays in two formats; AgeCalculator converts them.
    public class AgeCalculatorTests
    {
        [Fact]
        public void BirthdayConvertsBetweenFormatsAndRejectsOthers()
        {
            Assert.Equal("07032015", AgeCalculator.TransToNewFormat("2015-03-07"));
            Assert.Equal("2015-03-07", AgeCalculator.ReturnStandardFormat("07032015"));
            Assert.Equal("", AgeCalculator.TransToNewFormat("07/03/2015"));
            Assert.Equal("", AgeCalculator.GetYearNumbers(""));
        }
    }
}
