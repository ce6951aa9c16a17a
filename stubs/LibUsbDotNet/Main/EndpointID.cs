// Stand-in for LibUsbDotNet.Main's endpoint ids: USB endpoint addresses (OUT 0x01-0x0F, IN 0x81-0x8F).
namespace LibUsbDotNet.Main
{
    public enum WriteEndpointID : byte
    {
        Ep01 = 0x01
    }

    public enum ReadEndpointID : byte
    {
        Ep01 = 0x81
    }
}
