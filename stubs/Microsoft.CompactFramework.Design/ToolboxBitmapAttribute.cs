// Stand-in for the Compact Framework's design-time attribute, which no registry serves: the
// design-time libraries (003, 004, 005, 007, 009) name the toolbox picture of a component with it.
using System;

namespace Microsoft.CompactFramework.Design
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ToolboxBitmapAttribute : Attribute
    {
        public ToolboxBitmapAttribute(string imageName) { ImageName = imageName; }

        public string ImageName { get; }
    }
}
