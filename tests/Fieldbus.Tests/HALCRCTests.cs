using System.Text;
using Fieldbus.Common.Common;
using Xunit;

namespace Fieldbus.Tests
{
    public class HALCRCTests
    {
        [Fact]
        public void ChecksumsMatchTheCheckValues()
        {
            byte[] check = Encoding.ASCII.GetBytes("123456789");

            Assert.Equal(0xF4, HALCRC.CalculateCRC8(check));
            Assert.Equal(0x0376E6E7u, HALCRC.Calculate(check));
        }
    }
}
