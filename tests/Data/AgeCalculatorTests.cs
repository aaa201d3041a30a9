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

        // A span of whole days counts those days: five days ago is five, one day ago is one.
        [Fact]
        public void TimeAgoCountsTheDaysOfTheSpan()
        {
            double Ms(System.DateTime t) => (t - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
            Assert.Equal("5 ngày trước", AgeCalculator.DisplayTimeAgo(Ms(System.DateTime.Today.AddDays(-5))));
            Assert.Equal("1 ngày trước", AgeCalculator.DisplayTimeAgo(Ms(System.DateTime.Today.AddDays(-1))));
            Assert.Equal("5 ngày trước", AgeCalculator.DisplayTimeAgo(System.DateTime.Now.AddDays(-5).ToString("o")));
        }
    }
}
