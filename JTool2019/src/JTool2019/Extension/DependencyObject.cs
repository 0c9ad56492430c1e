/*
 * WPF helpers. DoEvents lets the dispatcher process pending work from inside a running method.
 * FindAncestor walks up the visual tree to the nearest element of a given type, and
 * GetParentWindow is its Window case.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace System.Windows
{
    public static class ApplicationExtension
    {
        private static readonly Action NOTHING = () => { };
        /// <summary>
        /// Captured when the class is first used, so the parameterless DoEvents targets the
        /// application that was current at that moment.
        /// </summary>
        private static readonly Application _app = Application.Current;

        public static void DoEvents()
        {
            _app.DoEvents();
        }
        public static void DoEvents(this Application a)
        {
            // Invoke blocks until the empty action runs at Background priority, by which time
            // queued work of higher priority, such as input and rendering, has been processed.
            a.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, NOTHING);
        }
    }

    public static class DependencyObjectExtension
    {
        public static T FindAncestor<T>(this DependencyObject o) where T: DependencyObject
        {
            // Starts with the object itself, so an element that is already a T is returned;
            // reaching the root yields null.
            while (o != null)
            {
                var p = o as T;
                if (p != null) return p;
                o = VisualTreeHelper.GetParent(o);
            }
            return default(T);
        }

        public static Window GetParentWindow(this DependencyObject obj)
            => FindAncestor<Window>(obj);
    }
}
