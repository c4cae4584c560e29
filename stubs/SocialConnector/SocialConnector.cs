// Stand-in for the SocialConnector sharing plug-in: prints the share sheet it would open.
using System;

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text, string url = null, string textureUrl = null)
        {
            Console.WriteLine("share: " + text + " " + textureUrl);
        }
    }
}
