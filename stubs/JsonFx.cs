// Stand-in for the JsonFx.Json namespace: the game imports it but calls nothing in it.
namespace JsonFx.Json
{
    internal static class JsonFxNamespace
    {
    }
}
