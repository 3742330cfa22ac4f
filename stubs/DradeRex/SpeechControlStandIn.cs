/*
 * Stand-in for the COM speech control that Interop.DradeRex wraps, on machines without COM: its
 * connection point container and the one connection point for _IAASpeechCtrlEvents. Advise keeps
 * the sink under a new cookie, Unadvise drops it, and Raise calls every advised sink. As with a real
 * control, FindConnectionPoint hands out the connection point through a runtime COM wrapper (over a
 * small IUnknown of this object), so the caller can release it with Marshal.ReleaseComObject, which
 * refuses a plain managed object; References counts what callers still hold on that IUnknown.
 */
namespace DradeRex.StandIn
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    public class SpeechControlStandIn : IConnectionPointContainer, IConnectionPoint
    {
        private delegate int QueryInterfaceMethod(IntPtr self, ref Guid iid, out IntPtr ppv);
        private delegate int RefCountMethod(IntPtr self);

        private static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
        // Static, so the native vtable's targets outlive every wrapper, also at shutdown.
        private static readonly QueryInterfaceMethod queryInterface = QueryInterface;
        private static readonly RefCountMethod addRef = self => ++Owner(self).References;
        private static readonly RefCountMethod release = self => --Owner(self).References;
        private static readonly IntPtr vtable = VTable();
        private readonly Dictionary<int, object> sinks = new Dictionary<int, object>();
        private int nextCookie;
        // The IUnknown: the vtable pointer, then a handle of this object.
        private IntPtr unknown;

        public int Lookups { get; private set; }

        public int References { get; private set; }

        public int SinkCount => sinks.Count;

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(_IAASpeechCtrlEvents).GUID)
            {
                throw new COMException("No connection point for " + riid, unchecked((int)0x80040200));
            }
            Lookups++;
            ppCP = (IConnectionPoint)Marshal.GetObjectForIUnknown(Unknown());
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = ++nextCookie;
            sinks.Add(pdwCookie, pUnkSink);
        }

        public void Unadvise(int dwCookie)
        {
            if (!sinks.Remove(dwCookie))
            {
                throw new COMException("Unknown cookie " + dwCookie, unchecked((int)0x80040200));
            }
        }

        /// <summary>Calls every advised sink, as the control does for each event it fires.</summary>
        public void Raise(Action<_IAASpeechCtrlEvents> callback)
        {
            foreach (object sink in sinks.Values.ToList())
            {
                callback((_IAASpeechCtrlEvents)sink);
            }
        }

        /// <summary>A COM object whose QueryInterface gives out the runtime's wrapper of this one.</summary>
        private IntPtr Unknown()
        {
            if (unknown == IntPtr.Zero)
            {
                unknown = Marshal.AllocHGlobal(2 * IntPtr.Size);
                Marshal.WriteIntPtr(unknown, vtable);
                Marshal.WriteIntPtr(unknown, IntPtr.Size, GCHandle.ToIntPtr(GCHandle.Alloc(this)));
            }
            return unknown;
        }

        private static SpeechControlStandIn Owner(IntPtr self) => (SpeechControlStandIn)GCHandle.FromIntPtr(Marshal.ReadIntPtr(self, IntPtr.Size)).Target;

        private static int QueryInterface(IntPtr self, ref Guid iid, out IntPtr ppv)
        {
            if (iid == IID_IUnknown)
            {
                Owner(self).References++;
                ppv = self;
                return 0;
            }
            ppv = iid == typeof(IConnectionPoint).GUID ? Marshal.GetComInterfaceForObject(Owner(self), typeof(IConnectionPoint)) : IntPtr.Zero;
            // E_NOINTERFACE for anything else
            return ppv == IntPtr.Zero ? unchecked((int)0x80004002) : 0;
        }

        private static IntPtr VTable()
        {
            IntPtr table = Marshal.AllocHGlobal(3 * IntPtr.Size);
            Marshal.WriteIntPtr(table, 0, Marshal.GetFunctionPointerForDelegate(queryInterface));
            Marshal.WriteIntPtr(table, IntPtr.Size, Marshal.GetFunctionPointerForDelegate(addRef));
            Marshal.WriteIntPtr(table, 2 * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(release));
            return table;
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotImplementedException();

        public void GetConnectionInterface(out Guid pIID) => throw new NotImplementedException();

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => throw new NotImplementedException();

        public void EnumConnections(out IEnumConnections ppEnum) => throw new NotImplementedException();
    }
}
