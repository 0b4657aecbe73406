using System.Text;
using Xunit;

public class ProtocolTests
{
	[Fact]
	public void Crc32OfCheckString()
	{
		byte[] data = Encoding.ASCII.GetBytes("123456789");
		Assert.Equal(0xCBF43926u, CRC32.GetValue(data, 0, data.Length));
	}
}
