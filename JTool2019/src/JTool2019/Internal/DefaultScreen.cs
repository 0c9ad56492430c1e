/*
 * Three unsigned values, named for a null, primary or nearest screen.
 */
namespace JTool.Internal
{
    internal enum DefaultScreen : uint
    {
        Null = 0x00000000,
        Primary = 0x00000001,
        Nearest = 0x00000002
    }
}
