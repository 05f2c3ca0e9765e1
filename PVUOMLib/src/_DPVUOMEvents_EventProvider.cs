/*
 * Connects .NET handlers for the UnitChanged event to a COM object's connection point. The
 * constructor keeps the object as a connection point container, and the first subscription looks
 * up the connection point for one event interface. Each added handler gets its own sink helper,
 * registered with Advise and remembered with its cookie, and removal unadvises that helper. Every
 * method that touches the shared fields runs under lock(this).
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace PVUOMLib
{

   // Provides sinking capability for _DPVUOMEvents

   internal sealed class _DPVUOMEvents_EventProvider : _DPVUOMEvents_Event, IDisposable
   {
      /// <summary>
      /// Called lazily from add_UnitChanged, and again after the last handler is removed, because
      /// that path nulls both fields this method sets.
      /// </summary>
      private void Init()
      {
         IConnectionPoint _ConnectionPoint = null;

         Guid IID__DPVUOMEvents = new Guid(0xc8f838f7, 0xd20d, 0x11d0, 0x88, 0xf4, 0x00, 0x00, 0x1b, 0x33, 0x93, 0x0e);
         m_ConnectionPointContainer.FindConnectionPoint(ref IID__DPVUOMEvents, out _ConnectionPoint);
         m_ConnectionPoint = (IConnectionPoint) _ConnectionPoint;
         m_aEventSinkHelpers = new ArrayList();
      }


      public void add_UnitChanged(_DPVUOMEvents_UnitChangedEventHandler handler)
      {
         lock(this)
         {
            // This is the first subscription, or the first since the connection point was
            // released.
            if (null == m_ConnectionPoint)
               Init();
            _DPVUOMEvents_SinkHelper _SinkHelper  = new _DPVUOMEvents_SinkHelper();
            Int32 cookie = 0;
            // Advise returns the cookie that Unadvise needs later, so the cookie is stored on the
            // helper.
            m_ConnectionPoint.Advise(_SinkHelper, out cookie);
            _SinkHelper.m_dwCookie = cookie;
            _SinkHelper.m_UnitChangedDelegate = handler;
            m_aEventSinkHelpers.Add(_SinkHelper);
         }
      }
 

      public void remove_UnitChanged(_DPVUOMEvents_UnitChangedEventHandler handler)
      {
         lock(this)
         {
            // Null here means nothing was ever added, or everything was released.
            if (null == m_aEventSinkHelpers) return;

            Int32 count = m_aEventSinkHelpers.Count;

            for (int i = 0; i < count; i++)
            {
               _DPVUOMEvents_SinkHelper _SinkHelper = (_DPVUOMEvents_SinkHelper) m_aEventSinkHelpers[i];

               // The loop breaks after the first match, so a handler added twice needs two
               // removals.
               if ((null != _SinkHelper.m_UnitChangedDelegate) && (_SinkHelper.m_UnitChangedDelegate.Equals(handler)))
               {
                  m_aEventSinkHelpers.RemoveAt(i);
                  m_ConnectionPoint.Unadvise(_SinkHelper.m_dwCookie);

                  // count was read before RemoveAt, so 1 means the list is now empty. Releasing
                  // here lets the next add call Init again.
                  if (1 == count)
                  {
                     Marshal.ReleaseComObject(m_ConnectionPoint);
                     m_ConnectionPoint = null;
                     m_aEventSinkHelpers = null;
                  }

                  break;
               }
            }
         }
      }

      public _DPVUOMEvents_EventProvider( Object targetObject)
      {
         m_ConnectionPointContainer = (IConnectionPointContainer) targetObject;
      }

      public void Dispose()
      {
         lock(this)
         {
            // Each remaining cookie is unadvised before the connection point is released.
            if (null != m_ConnectionPoint)
            {
               if (null != m_aEventSinkHelpers)
               {
                  foreach (_DPVUOMEvents_SinkHelper _SinkHelper in m_aEventSinkHelpers)
                     m_ConnectionPoint.Unadvise(_SinkHelper.m_dwCookie);
                  m_aEventSinkHelpers = null;
               }
               Marshal.ReleaseComObject(m_ConnectionPoint);
               m_ConnectionPoint = null;
            }
         }
         GC.SuppressFinalize(this);
      }

    /// <summary>
    /// Routes += and -= on the interface event to the methods above.
    /// </summary>
    event _DPVUOMEvents_UnitChangedEventHandler _DPVUOMEvents_Event.UnitChanged
    {
        add { add_UnitChanged(value); }
        remove { remove_UnitChanged(value); }
    }

    private IConnectionPointContainer m_ConnectionPointContainer;
    private ArrayList            m_aEventSinkHelpers;
    private IConnectionPoint     m_ConnectionPoint;

    
   } 
} 
