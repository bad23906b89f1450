/*
 * Platforms the SDK code distinguishes. Unknown comes first, so it is the enum's default value.
 */
namespace Facebook.Unity
{
    internal enum FacebookUnityPlatform
    {
        Unknown,
        Android,
        IOS,
        WebGL,
        WebPlayer,
    }
}
