// Stands in for the site's Facebook sign-in, which is not rebuilt: nobody is ever connected.
namespace BelriniaCommon;

public static class FbApi
{
    public static bool IsConnected { get { return false; } }
    public static string Id { get { return null; } }
}
