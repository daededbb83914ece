// Stand-in for UnityEngine.Serialization, UnityEngine.Analytics and UnityEngine.SocialPlatforms: only what src/ names.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}

namespace UnityEngine.Analytics
{
    // src/ only names it in a using alias.
    public static class Analytics { }
}

namespace UnityEngine.SocialPlatforms
{
    public struct Range
    {
        public int from;
        public int count;
        public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; }
    }
}
