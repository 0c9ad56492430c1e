/*
 * The four named modes for whether snapping applies, in relation to a modifier key.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using JTool.Internal;

namespace JTool.Helpers.Snaps
{
    public enum SnapType
    {
        None,
        WithModifierKey,
        WithNoModifierKey,
        Always
    }
}
