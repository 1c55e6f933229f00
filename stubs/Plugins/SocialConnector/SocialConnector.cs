// Stand-in for the SocialConnector plugin (SocialConnector): Share hands the text, URL and image to the device's share
// sheet; here each share is recorded in Shared for the host (not plugin API).
using System.Collections.Generic;

namespace SocialConnector;

public static class SocialConnector {
    public static List<(string text, string url, string imagePath)> Shared { get; } = new List<(string, string, string)>();

    public static void Share(string text, string url, string textureUrl) {
        Shared.Add((text, url, textureUrl));
    }
}
