// Stand-in for the pendant runtime's DRAVEVIO.Robotics.Diagnostics (trace output and the tracker
// of live controls) that the controls library calls.
using System;
using System.Collections.Generic;

namespace DRAVEVIO.Robotics.Diagnostics
{
	/// <summary>
	/// Writes to System.Diagnostics.Trace; the internal trace is written only when the
	/// environment variable TPS_TRACE_INTERNAL is set.
	/// </summary>
	public sealed class Trace
	{
		private Trace()
		{
		}

		public static void Write(string message)
		{
			System.Diagnostics.Trace.WriteLine(message);
		}

		public static void WriteInternalDRAVEVIO(string message)
		{
			if (Environment.GetEnvironmentVariable("TPS_TRACE_INTERNAL") != null)
				System.Diagnostics.Trace.Write(message);
		}
	}

	/// <summary>
	/// Keeps a weak reference to each object added, so live objects can be counted.
	/// </summary>
	public sealed class ObjectTracker
	{
		private static readonly List<WeakReference> _objects = new List<WeakReference>();

		private ObjectTracker()
		{
		}

		public static void Add(object o)
		{
			lock (_objects)
			{
				_objects.RemoveAll(w => !w.IsAlive);
				_objects.Add(new WeakReference(o));
			}
		}
	}
}
