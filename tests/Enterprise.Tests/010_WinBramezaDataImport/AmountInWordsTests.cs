using System;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

namespace Enterprise.Tests.DataImport
{
    public class AmountInWordsTests
    {
        [Fact]
        public void ToWordsSpellsCroresFractionsAndNegatives()
        {
            // The import tool's HUtil is internal, so it is reached by name.
            Type HUtilType = Assembly.Load("WinBramezaDataImport").GetType("WinBramezaDataImport.HUtil", true);
            object Util = Activator.CreateInstance(HUtilType, true);
            MethodInfo ToWords = HUtilType.GetMethod("TOWORDS");
            // Each call runs apart with a time limit, so a loop that never ends fails the test.
            Func<double, string> Words = Amount =>
            {
                Task<string> Call = Task.Run(() => (string)ToWords.Invoke(Util, new object[] { Amount }));
                Assert.True(Call.Wait(5000), "TOWORDS(" + Amount + ") did not return");
                return Call.Result;
            };

            Assert.Equal("Twelve thousand Three hundred  and  Fourty Five Only.", Words(12345));
            Assert.Equal("Twelve crore Thirty Four lakh Fifty Six thousand Seven hundred  and  Eighty Nine Only.", Words(123456789));
            Assert.Equal("One hundred  and  Twenty Three crore Fourty Five lakh Sixty Seven thousand Eight hundred  and  Ninety  Only.", Words(1234567890));
            Assert.Equal("Twelve thousand Three hundred  and  Fourty Six Only.", Words(12345.75));
            Assert.Equal("Minus  Five Only.", Words(-5));
        }
    }
}
