// Stand-in for the two Unity.VisualScripting helpers that the scripts call.
using System.Collections;
using System.Linq;

namespace Unity.VisualScripting
{
    public static class StringUtility
    {
        public static string ToCommaSeparatedString(this IEnumerable items) => string.Join(", ", items.Cast<object>());
    }

    public static class ComponentHolderProtocol
    {
        public static UnityEngine.GameObject GameObject(this UnityEngine.Component component) => component.gameObject;
    }
}
