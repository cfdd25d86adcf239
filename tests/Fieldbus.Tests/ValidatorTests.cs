using Fieldbus.DAL.DTO;
using Xunit;

namespace Fieldbus.Tests
{
    public class ValidatorTests
    {
        [Theory]
        [InlineData("192.168.1.10", true)]
        [InlineData("192.168.1.255", false)]
        [InlineData("192.168.1", false)]
        [InlineData("192.168.-1.10", false)]
        [InlineData("192.168.1.10.5", false)]
        public void IPValidation(string ip, bool valid)
        {
            Assert.Equal(valid, Validator.IPValidation(ip));
        }

        [Theory]
        [InlineData("255.255.255.0", true)]
        [InlineData("0.0.0.0", false)]
        [InlineData("255.255", false)]
        public void SubnetMaskValidation(string mask, bool valid)
        {
            Assert.Equal(valid, Validator.SubnetMaskValidation(mask));
        }

        [Theory]
        [InlineData("plc-1.line", 0)]
        [InlineData("Plc", 1)]
        [InlineData("-plc", 2)]
        [InlineData("plc.12", 5)]
        [InlineData("port-12", 6)]
        public void StationNameValidation(string name, int code)
        {
            // 0 means valid; other codes name the rule broken, such as 1 for uppercase and 2 for a
            // leading hyphen.
            Assert.Equal(code, Validator.StationNameValidation(name, string.Empty));
        }
    }
}
