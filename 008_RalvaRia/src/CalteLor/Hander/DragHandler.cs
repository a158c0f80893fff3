/*
 * Leaves dragging to the browser: OnDragEnter returns false, which keeps default drag handling
 * instead of cancelling it, and draggable regions are ignored.
 */
using System.Collections.Generic;
using CefSharp;

namespace RalvaRia.CalteLor.Hander
{
    class DragHandler : IDragHandler
    {
        public bool OnDragEnter(IWebBrowser chromiumWebBrowser, IBrowser browser, IDragData dragData, CefSharp.Enums.DragOperationsMask mask)
        {
            return false;
        }

        public void OnDraggableRegionsChanged(IWebBrowser browserControl, IBrowser browser, IList<DraggableRegion> regions)
        {
            
        }
    }
}
