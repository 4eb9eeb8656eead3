/*
 * Presents a VisualTarget tied to a HostVisual as a PresentationSource, so a visual tree shown
 * through that HostVisual gets its own root and composition target. Setting RootVisual swaps the
 * target's root, reports the change to the base class and lays out a UIElement root at its natural
 * size, which DesiredSize then exposes. The constructor registers the source and Dispose
 * unregisters it once.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace LanvoLor
{
    public class VisualTargetPresentationSource : PresentationSource
    {
        private bool _isDisposed;
        private VisualTarget _visualTarget;

        public VisualTargetPresentationSource(HostVisual hostVisual)
        {
            _visualTarget = new VisualTarget(hostVisual);

            // Registers this instance with the PresentationSource base so it is listed as a live
            // source; Dispose undoes this through RemoveSource.
            this.AddSource();
        }


        public override bool IsDisposed
        {
            get { return _isDisposed; }
        }

        public Size DesiredSize { get; protected set; }

        public override Visual RootVisual
        {
            get { return _visualTarget.RootVisual; }

            set
            {
                Visual oldRoot = _visualTarget.RootVisual;
                _visualTarget.RootVisual = value;
                this.RootChanged(oldRoot, value);

                var rootElement = value as UIElement;
                if (rootElement != null)
                {
                    // Infinite room gives the element's natural size, and arranging at that size
                    // from the origin completes layout before DesiredSize is read.
                    rootElement.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                    rootElement.Arrange(new Rect(rootElement.DesiredSize));
                    DesiredSize = rootElement.DesiredSize;
                }
                else
                {
                    // A root that is not a UIElement, or a null root, reports a zero size.
                    DesiredSize = new Size(0, 0);
                }
            }
        }

        protected override CompositionTarget GetCompositionTargetCore()
        {
            return _visualTarget;
        }

        internal void Dispose()
        {
            // A second Dispose returns here, so RemoveSource runs at most once.
            if (_isDisposed)
            {
                return;
            }

            RemoveSource();
            _isDisposed = true;
        }
    }
}
