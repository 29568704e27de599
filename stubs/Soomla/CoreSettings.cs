// Stand-in for the Soomla library's core settings: no secret key is set here.
namespace Soomla
{
    public static class CoreSettings
    {
        public static string SoomlaSecret = "";
    }
}
