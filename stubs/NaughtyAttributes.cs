// Stand-in for NaughtyAttributes: the Inspector attributes only; they change nothing at run time.
using System;

namespace NaughtyAttributes
{
    public enum EButtonEnableMode { Always, Editor, Playmode }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string text = null, EButtonEnableMode enabledMode = EButtonEnableMode.Always) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ReorderableListAttribute : Attribute { }
}
