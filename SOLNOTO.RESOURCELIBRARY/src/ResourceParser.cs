using System.Resources;

namespace SOLNOTO.RESOURCELIBRARY
{
    /// <summary>
    /// Reads the message texts from the resource sets of this assembly (rsErr, rsMsg).
    /// </summary>
    public static class ResourceParser
    {
        /// <summary>
        /// Gets a string resource
        /// </summary>
        /// <param name="p_key">resource name</param>
        /// <param name="p_set">resource set, such as rsErr</param>
        /// <returns>the text, or null when the set has no such key</returns>
        public static string GetResourceString(string p_key, string p_set)
        {
            ResourceManager resourceManager = new ResourceManager(typeof(ResourceParser).Namespace + "." + p_set, typeof(ResourceParser).Assembly);
            return resourceManager.GetString(p_key);
        }
    }
}
