// Stand-in for Odin Inspector (Sirenix.OdinInspector): editor attributes that lay out the
// inspector. They have no effect when the game runs; only the forms the game writes are here.
using System;

namespace Sirenix.OdinInspector
{
    public enum InfoMessageType
    {
        None,
        Info,
        Warning
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InfoBoxAttribute : Attribute
    {
        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string groupName, int group = 0)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class LabelTextAttribute : Attribute
    {
        public LabelTextAttribute(string text)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class SuffixLabelAttribute : Attribute
    {
        /// <summary>
        /// The constructor keeps neither argument, so Overlay reads false even when overlay is
        /// passed as true, whereas Odin's own attribute stores the label and sets Overlay from it.
        /// </summary>
        public SuffixLabelAttribute(string label, bool overlay = false)
        {
        }

        public bool Overlay { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string title)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HorizontalGroupAttribute : Attribute
    {
        public HorizontalGroupAttribute(string group, float width = 0f)
        {
        }

        public float LabelWidth { get; set; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string group, bool showLabel = true)
        {
        }
    }
}
